/*
 * Converts one space-separated tender record into named fields and XML, the same way as
 * ShopTransaction but with its own column list. The constructor parses the line with
 * SubShopData.ParseLine and pairs values with FieldNames by position. It fills FieldValues and
 * appends one element per field to mainNode, using the static RegNumber for regN. Its static Cache
 * rejects a line it has already seen.
 */
using System.Collections;
using EZCommon;
using System.Xml;
using System.Collections.Generic;
using AllaTo.Inputs.DiffFile;
using Caching;

namespace TenderRecords
{
    /// <summary>
    /// Cache and RegNumber here are separate from ShopTransaction's, so a line seen there can still
    /// be constructed here.
    /// </summary>
    internal class TenderTransaction
    {
        /// <summary>
        /// Holds raw parsed strings keyed by field name, with the parsed regN value rather than
        /// RegNumber.
        /// </summary>
        public System.Collections.Hashtable FieldValues;
        /// <summary>
        /// Text of the whole owning document after this line's fields were appended.
        /// </summary>
        public string OuterXml;
        /// <summary>
        /// All 65 names are distinct and order is significant. regN is the second column here,
        /// unlike in ShopTransaction.
        /// </summary>
        private readonly string[] FieldNames = new string[] {
                                                     "storeN",
                                                     "regN",
                                                     "tdate",
                                                     "transN",
                                                     "seqN",
                                                     "tendtype",
                                                     "amount",
                                                     "tim",
                                                     "export-date",
                                                     "export-time",
                                                     "import-date",
                                                     "import-time",
                                                     "sdate",
                                                     "extra",
                                                     "select-flag",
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
                                                     "logical20"
                                                 };

        public static string EmptyText = string.Empty;

        /// <summary>
        /// Static across all instances; Add in the constructor throws on a repeated line.
        /// </summary>
        public static Hashtable Cache = new Hashtable();
        public static string RegNumber;

        /// <summary>
        /// mainNode must belong to doc, since the elements are created by doc.
        /// </summary>
        public TenderTransaction(string line, XmlDocument doc, XmlNode mainNode)
        {
            // Runs first, so a failed construction still leaves the line recorded and a retry with
            // the same line throws.
            Cache.Add(line, "");
            this.FieldValues = new Hashtable();
            List<string> parsedLine = SubShopData.ParseLine(line);
            // set data
            XmlElement element;
            for (int i = 0; i < parsedLine.Count; i++)
            {
                string fieldName;
                // With 70 values, indexes 65 to 69 become undefined0 to undefined4.
                if (i < FieldNames.Length)
                    fieldName = FieldNames[i];
                else
                    fieldName = string.Format("undefined{0}", i - FieldNames.Length);
                this.FieldValues.Add(fieldName, parsedLine[i]);
                // store field
                element = doc.CreateElement(fieldName);
                // Only the XML element takes RegNumber; FieldValues keeps the parsed value.
                if (fieldName == "regN")
                    element.InnerText = RegNumber;
                else
                    element.InnerText = parsedLine[i];
                mainNode.AppendChild(element);

            }
            // Snapshot of the full document, not just mainNode.
            this.OuterXml = doc.OuterXml;
        }
    }
}
