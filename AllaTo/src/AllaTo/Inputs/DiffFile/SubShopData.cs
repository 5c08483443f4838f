/*
 * Splits one text record on single spaces into a list of field values, joining a run of words that
 * one token opens and another closes back into a single field. ParseLine walks the words in order
 * and uses a flag and a growing string to collect such a run. CountOccurencesOfChar counts
 * double-quote characters, which decides whether a word both opens and closes a field. Words
 * outside a run are added one by one after fixed substring substitutions. Both methods are static
 * and share no state.
 */
using System.Collections.Generic;

namespace AllaTo.Inputs.DiffFile
{
    public static class SubShopData
    {
        #region Methods
        /// <summary>
        /// Fields come out in input order, one per plain word or per completed run.
        /// </summary>
        public static List<string> ParseLine(string line)
        {
            List<string> buffer = new List<string>();
            // Two spaces in a row give an empty word; inside a run it is rejoined with one space,
            // so the run keeps its spacing.
            string[] islandValues = line.Split(' ');
            string wholeBuffer = string.Empty;
            // True while a run has been opened and not yet closed; wholeBuffer holds the run so
            // far.
            bool bufferFlag = false;
            foreach (string key in islandValues)
            {
                if (!bufferFlag && key.StartsWith(StringDecoder.be.AGGHQf1BeVLlveNRH6G("IgA=")))
                {
                    // A word longer than one character that ends with the token and has an even
                    // count of '"' closes itself. For example, a word with a '"' at each end
                    // counts 2 and is added at once. A one-character word fails the length test
                    // and only opens a run.
                    if (key.Length > 1 && key.EndsWith(StringDecoder.be.AGGHQf1BeVLlveNRH6G("IgA=")) && CountOccurencesOfChar(key, '"') % 2 == 0)
                    {
                        // Trim removes every leading and trailing '"', not only one at each end.
                        wholeBuffer = key.Trim('"');
                        buffer.Add(wholeBuffer);
                    }
                    else
                    {
                        wholeBuffer = key.Trim('"');
                        bufferFlag = true;
                    }
                }
                else if (bufferFlag && key.EndsWith(StringDecoder.be.AGGHQf1BeVLlveNRH6G("IgA=")))
                {
                    // A word with an even '"' count is appended untrimmed and the run stays open.
                    // Only an odd count, or a one-character word, ends it.
                    if (key.Length > 1 && CountOccurencesOfChar(key, '"') % 2 == 0)
                    {
                        wholeBuffer += ' ' + key;
                    }
                    else
                    {
                        // Closing word: it is trimmed, the run is added as one field and gathering
                        // stops.
                        wholeBuffer += ' ' + key.Trim('"');
                        buffer.Add(wholeBuffer);
                        bufferFlag = false;
                    }
                }
                else if (bufferFlag)
                {
                    wholeBuffer += ' ' + key;
                }
                else
                {
                    // Plain word outside a run. The first Replace removes a substring and the next
                    // two swap substrings. Each works on the result of the one before, so their
                    // order matters.
                    buffer.Add(
                        key.Replace(
                        StringDecoder.be.AGGHQf1BeVLlveNRH6G("PwA="),
                        string.Empty).Replace(
                        StringDecoder.be.AGGHQf1BeVLlveNRH6G("bgBvAA=="),
                        StringDecoder.be.AGGHQf1BeVLlveNRH6G("ZgBhAGwAcwBlAA==")).Replace(
                        StringDecoder.be.AGGHQf1BeVLlveNRH6G("eQBlAHMA"),
                        StringDecoder.be.AGGHQf1BeVLlveNRH6G("dAByAHUAZQA=")));
                }
            }
            // If the line ends while a run is still open, wholeBuffer is never added, so that run
            // is missing from the result.
            return buffer;
        }

        /// <summary>
        /// Counts exact matches of c in word; an empty word gives 0.
        /// </summary>
        public static int CountOccurencesOfChar(string word, char c)
        {
            int num = 0;
            foreach (char c1 in word)
            {
                if (c == c1) num ++;
            }

            return num;
        }
        #endregion
    }
}
