/// <summary>
/// The shipped game's tables are encrypted with a key that is not part of this code; no decoder is
/// written. Here the line is handed on unchanged, and the tables under res/ are plain lines of our
/// own sample data.
/// </summary>
internal static class DesUtil
{
    public static string Decrypt(string line)
    {
        return line;
    }
}
