using System.IO;

public class FileUtils
{
    /// <summary>
    /// Writes the text to the path, creating its folder if needed.
    /// </summary>
    public static void writeFile(string path, string text)
    {
        string folder = Path.GetDirectoryName(path);
        if (!string.IsNullOrEmpty(folder))
        {
            Directory.CreateDirectory(folder);
        }
        File.WriteAllText(path, text);
    }
}
