/// <summary>
/// Game language, named as Unity's SystemLanguage; also the data folder name.
/// </summary>
public enum Language
{
    English = 0,
    Chinese = 1
}
