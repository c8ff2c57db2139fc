/// <summary>
/// Indexes of the predicted weekly values array, in the order it is filled.
/// </summary>
public enum PredictionInfoType
{
    DAY = 0,
    WEEK,
    WILLIAMCALL,
    WAVEINTENSITY,
    WAVETHREAT,
    STAGEENEMY,
}
