/// <summary>
/// Weather kinds; NONE is -1, so the zero default is SUNNY.
/// </summary>
public enum WeatherType
{
    NONE         = -1,
    SUNNY        = 0,
    RAINY        = 1,
    SNOWY        = 2,
    GALE         = 3,
    LIGHTNING    = 4 ,
    RAINSTORM    = 5,
    BLIZZARD     = 6,
    HEATWAVE     = 7,
}
