namespace App
{
    /// <summary>
    /// The hidden-string decoder that the App.* files call. It is declared so the part builds and
    /// hands each text back unchanged: the texts are not decoded.
    /// </summary>
    internal static class StringDecoder
    {
        internal static string AGQ47WDi(string text)
        {
            return text;
        }
    }
}
