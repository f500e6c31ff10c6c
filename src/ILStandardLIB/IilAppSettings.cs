namespace ILStandardLIB
{
    public interface IilAppSettings
    {
        // Language code as in ilStandardLIB.LanguagesName, e.g. "en-US"; picks the Data<xx> column of the texts.
        string Lang { get; set; }
    }
}
