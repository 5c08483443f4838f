/*
 * Turns one space-separated record into named fields and XML. The constructor parses the line with
 * SubShopData.ParseLine and pairs each value by position with FieldNames. It stores the pairs in
 * FieldValues and appends one child element per field to mainNode. The static Cache records every
 * line constructed in the process, and the static RegNumber replaces the regN value in the XML.
 * OuterXml is a snapshot of the whole document taken after the elements are appended.
 */
using System.Collections;
using EZCommon;
using System.Xml;
using System.Collections.Generic;
using AllaTo.Inputs.DiffFile;
using Caching;

namespace ShopRecords
{
    /// <summary>
    /// Each instance covers one line. Instances share Cache and RegNumber, which are separate from
    /// TenderTransaction's.
    /// </summary>
    internal class ShopTransaction
    {
        /// <summary>
        /// Keys are field names and values are the raw parsed strings; the regN entry keeps the
        /// parsed value, not RegNumber.
        /// </summary>
        public System.Collections.Hashtable FieldValues;
        /// <summary>
        /// Holds the text of the entire owning document, including nodes outside mainNode, as it
        /// was at the end of the constructor.
        /// </summary>
        public string OuterXml;
        /// <summary>
        /// The position in this array is the position of the value in the parsed line; all 117
        /// names are distinct, so FieldValues.Add cannot meet a duplicate key. Inserting, removing
        /// or reordering a name shifts the meaning of every later column.
        /// </summary>
        private readonly string[] FieldNames = new string[] {
                                                     "storeN",
                                                     "tdate",
                                                     "export-date",
                                                     "export-time",
                                                     "import-date",
                                                     "import-time",
                                                     "sdate",
                                                     "regN",
                                                     "select-flag",
                                                     "transN",
                                                     "seqN",
                                                     "trans-type",
                                                     "auth-number",
                                                     "seq-number",
                                                     "ref-number",
                                                     "ticket-number",
                                                     "card-number",
                                                     "card-issuer",
                                                     "card-name",
                                                     "amount",
                                                     "action",
                                                     "tim",
                                                     "trrefN",
                                                     "trtype",
                                                     "expire-date",
                                                     "adjusted-record",
                                                     "clerk",
                                                     "cvv2",
                                                     "batch-number",
                                                     "processor",
                                                     "merchant-number",
                                                     "char1",
                                                     "char2",
                                                     "char3",
                                                     "char4",
                                                     "char5",
                                                     "char6",
                                                     "char7",
                                                     "char8",
                                                     "char9",
                                                     "char10",
                                                     "date1",
                                                     "date2",
                                                     "date3",
                                                     "date4",
                                                     "date5",
                                                     "decimal1",
                                                     "decimal2",
                                                     "decimal3",
                                                     "decimal4",
                                                     "decimal5",
                                                     "decimal6",
                                                     "decimal7",
                                                     "decimal8",
                                                     "decimal9",
                                                     "decimal10",
                                                     "integer1",
                                                     "integer2",
                                                     "integer3",
                                                     "integer4",
                                                     "integer5",
                                                     "logical1",
                                                     "logical2",
                                                     "logical3",
                                                     "logical4",
                                                     "logical5",
                                                     "logical6",
                                                     "logical7",
                                                     "logical8",
                                                     "logical9",
                                                     "logical10",
                                                     "logical11",
                                                     "logical12",
                                                     "logical13",
                                                     "logical14",
                                                     "logical15",
                                                     "logical16",
                                                     "logical17",
                                                     "logical18",
                                                     "logical19",
                                                     "logical20",
                                                     "extra",
                                                     "sig-required",
                                                     "host-merchant-id",
                                                     "host-time",
                                                     "swipe-indicator",
                                                     "voice-auth-number",
                                                     "host-date",
                                                     "orig-transN",
                                                     "pin-used",
                                                     "get-card-number",
                                                     "record-status",
                                                     "allow-manual-entry",
                                                     "validate-to-orig-card-number",
                                                     "validate-to-orig-expire-date",
                                                     "result-code",
                                                     "error-code",
                                                     "error-desc",
                                                     "orig-card-number",
                                                     "orig-expire-date",
                                                     "char11",
                                                     "manual-trans",
                                                     "host-receipt-footer",
                                                     "force-trans",
                                                     "result-message",
                                                     "cvv-response-code",
                                                     "record-processing-status",
                                                     "qty",
                                                     "request-id",
                                                     "balance-inquiry-return",
                                                     "postclos",
                                                     "combined-data",
                                                     "old-card-number",
                                                     "host-tdate",
                                                     "host-tim",
                                                     "financial-trans",
                                                     "orig-action"
                                                 };

        public static string EmptyText = string.Empty;

        /// <summary>
        /// Static and shared by every instance. Keys are whole lines and values are empty strings.
        /// </summary>
        public static Hashtable Cache = new Hashtable();
        /// <summary>
        /// Static, so setting it affects the regN element of every instance built afterwards.
        /// </summary>
        public static string RegNumber;

        /// <summary>
        /// Elements are created by doc, so mainNode must belong to doc or AppendChild throws.
        /// </summary>
        public ShopTransaction(string line, XmlDocument doc, XmlNode mainNode)
        {
            // Hashtable.Add throws on a key already present, so constructing the same line twice
            // fails here before anything is parsed. A null line throws as well. The line stays
            // recorded even if a later step fails.
            Cache.Add(line, "");
            this.FieldValues = new Hashtable();
            List<string> parsedLine = SubShopData.ParseLine(line);
            // set data
            XmlElement element;
            for (int i = 0; i < parsedLine.Count; i++)
            {
                string fieldName;
                // Values past the named columns get generated names. With 120 values, indexes 117
                // to 119 become undefined0 to undefined2, which cannot clash with the fixed names.
                if (i < FieldNames.Length)
                    fieldName = FieldNames[i];
                else
                    fieldName = string.Format("undefined{0}", i - FieldNames.Length);
                this.FieldValues.Add(fieldName, parsedLine[i]);
                // store field
                element = doc.CreateElement(fieldName);
                // Only the XML element takes RegNumber.
                if (fieldName == "regN")
                    element.InnerText = RegNumber;
                else
                    element.InnerText = parsedLine[i];
                // Elements are appended in column order.
                mainNode.AppendChild(element);

            }
            // Taken after the loop, so it includes every field of this line plus whatever doc held
            // before.
            this.OuterXml = doc.OuterXml;
        }
    }
}
