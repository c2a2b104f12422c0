/// <summary>
/// One theme, City, stored in saved data as its int value 0.
/// </summary>
public enum LevelTheme
{
    City
}
