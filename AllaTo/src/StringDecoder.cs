/// <summary>
/// The hidden-string decoder that this part's files call. It is declared so the part builds and
/// hands each text back unchanged: the texts are not decoded.
/// </summary>
internal static class StringDecoder
{
    internal static class be
    {
        internal static string AGGHQf1BeVLlveNRH6G(string text)
        {
            return text;
        }
    }
}
