/// <summary>
/// Weather processing states; NotUse, 0, is the default value.
/// </summary>
public enum WeatherState
{
    NotUse = 0,
    Normal = 1,
    InProgress = 2,
    Done = 3,
    Error = 4,
}
