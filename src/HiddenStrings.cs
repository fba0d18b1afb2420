namespace PSTConverterWizard
{
    /// <summary>
    /// The program's hidden string table, read by number. The table itself is not part of these
    /// sources, so every lookup returns an empty string. StringTable and Strings are other names
    /// of the same lookup.
    /// </summary>
    static class StringResources
    {
        public static string GetString(int offset)
        {
            return string.Empty;
        }
    }

    static class Strings
    {
        public static string GetString(int offset) => StringResources.GetString(offset);
    }

    static class StringTable
    {
        public static readonly Table Default = new Table();

        public static string Get(int offset) => StringResources.GetString(offset);

        public class Table
        {
            public string Get(int offset) => StringResources.GetString(offset);
        }
    }
}
