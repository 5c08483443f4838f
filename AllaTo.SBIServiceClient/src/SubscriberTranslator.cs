/*
 * Splits an XML message that carries a store number and terminal id into report name/text pairs
 * and per-table XML documents of rows. Records are the insert and update elements under updateHost
 * and the record elements of each table under synchHost. A row is built by first adding missing
 * attributes to the source element, which changes the input, and then turning each attribute into
 * a child element whose name is lowercased and renamed through a static map. ProcessData produces
 * both outputs in one pass, ReportData and TableData produce one each, and Translate builds tables
 * without setting REPORT records aside.
 */
using System;
using System.Collections.Generic;
using System.Xml.Linq;
using System.Xml.XPath;

namespace AllaTo.SBIServiceClient
{
    internal class SubscriberTranslator
    {
        /// <summary>
        /// Maps lowercased attribute names to output element names; filled once by the static
        /// constructor and only read afterwards.
        /// </summary>
        static readonly Dictionary<string, string> atrName = new Dictionary<string, string>();

        static SubscriberTranslator()
        {
            DictInit();
        }

        /// <summary>
        /// Records from updateHost are taken before those from synchHost, so within one table the
        /// updateHost rows come first and each source keeps its document order.
        /// </summary>
        public static void ProcessData(XElement data, out List<KeyValuePair<string, string>> reportData, out Dictionary<string, XElement> tableData)
        {
            // A missing storeNumber or terminalId attribute makes .Value throw before any output
            // is built.
            string storeNumber = data.Attribute("storeNumber").Value;
            string terminalNumber = data.Attribute("terminalId").Value;
            reportData = new List<KeyValuePair<string, string>>();
            tableData = new Dictionary<string, XElement>();

            // The leading // searches from the root of the tree that data belongs to, so
            // updateHost elements anywhere in that tree are read, not only data's own child.
            foreach (var item in data.XPathSelectElements("//updateHost/*"))
            {
                if (item.Name == "update" || item.Name == "insert")
                {
                    string tableName = item.Attribute("table").Value;
                    if (!string.IsNullOrWhiteSpace(tableName))
                    {
                        // This comparison is case-sensitive, so a table named "report" is treated
                        // as an ordinary table, while the dalesjrh and dalesjrd checks in RowData
                        // ignore case.
                        if (tableName == "REPORT")
                        {
                            reportData.Add(GetReportValues(item));
                        }
                        else
                        {
                            XElement table = GetTableNode(tableName, tableData);
                            table.Add(RowData(tableName, item, storeNumber, terminalNumber));
                        }
                    }
                }
            }

            foreach (var item in data.XPathSelectElements("//synchHost/table"))
            {
                string tableName = item.Attribute("name").Value;
                if (!string.IsNullOrWhiteSpace(tableName))
                {
                    if (tableName == "REPORT")
                    {
                        foreach (var record in item.Elements("record"))
                        {
                            reportData.Add(GetReportValues(record));
                        }
                        // Skipping the rest of the loop body keeps REPORT from getting an entry in
                        // tableData.
                        continue;
                    }

                    // The node is fetched before the records are read, so a table with no records
                    // still yields an empty element in tableData.
                    XElement table = GetTableNode(tableName, tableData);
                    foreach (var record in item.Elements("record"))
                    {
                        table.Add(RowData(tableName, record, storeNumber, terminalNumber));
                    }

                }
            }


        }

        public static List<KeyValuePair<string, string>> ReportData(XElement data)
        {
            List<KeyValuePair<string, string>> result = new List<KeyValuePair<string, string>>();
            // Only insert elements are read here; ProcessData also takes update elements.
            foreach (var item in data.XPathSelectElements("//updateHost/insert"))
            {
                string tableName = item.Attribute("table").Value;
                if (!string.IsNullOrWhiteSpace(tableName) && tableName == "REPORT")
                {
                    result.Add(GetReportValues(item));
                }
            }

            foreach (var item in data.XPathSelectElements("//synchHost/table"))
            {
                string tableName = item.Attribute("name").Value;
                if (!string.IsNullOrWhiteSpace(tableName) && tableName == "REPORT")
                {
                    foreach (var record in item.Elements("record"))
                    {
                        result.Add(GetReportValues(record));
                    }
                }
            }

            return result;
        }

        public static Dictionary<string, XElement> TableData(XElement data)
        {
            string storeNumber = data.Attribute("storeNumber").Value;
            string terminalNumber = data.Attribute("terminalId").Value;
            Dictionary<string, XElement> tableData = new Dictionary<string, XElement>();


            // Every child of updateHost is taken, not only insert and update; a child without a
            // table attribute makes .Value throw.
            foreach (var item in data.XPathSelectElements("//updateHost/*"))
            {
                string tableName = item.Attribute("table").Value;
                if (!string.IsNullOrWhiteSpace(tableName) && tableName != "REPORT")
                {
                    XElement table = GetTableNode(tableName, tableData);
                    table.Add(RowData(tableName, item, storeNumber, terminalNumber));
                }
            }

            foreach (var item in data.XPathSelectElements("//synchHost/table"))
            {
                string tableName = item.Attribute("name").Value;
                if (!string.IsNullOrWhiteSpace(tableName) && tableName != "REPORT")
                {
                    XElement table = GetTableNode(tableName, tableData);
                    foreach (var record in item.Elements("record"))
                    {
                        table.Add(RowData(tableName, record, storeNumber, terminalNumber));
                    }
                }
            }
            return tableData;
        }



        /// <summary>
        /// Reads only the direct updateHost and synchHost children of data, takes only insert under
        /// updateHost and every child of synchHost, and keeps REPORT as an ordinary table.
        /// </summary>
        public static Dictionary<string, XElement> Translate(XElement data)
        {
            string storeNumber = data.Attribute("storeNumber").Value;
            string terminalNumber = data.Attribute("terminalId").Value;
            Dictionary<string, XElement> result = new Dictionary<string, XElement>();
            XElement updateHost = data.Element("updateHost");

            if (updateHost != null)
            {
                var inserts = updateHost.Elements("insert");
                foreach (var item in inserts)
                {
                    string tableName = item.Attribute("table").Value;
                    if (!string.IsNullOrWhiteSpace(tableName))
                    {
                        XElement table;
                        if (result.ContainsKey(tableName))
                        {
                            table = result[tableName];
                        }
                        else
                        {
                            table = new XElement(tableName.ToLower() + "Table");
                            result.Add(tableName, table);
                        }

                        // The table name is compared in lowercase, so "DALESJRH" and "dalesjrh"
                        // both get the tax defaults.
                        if (tableName.ToLower() == "dalesjrh")
                        {
                            SetAttributeDefaultValue(item, "taxamt_e", "0");
                            SetAttributeDefaultValue(item, "taxamt_f", "0");

                        }

                        if (tableName.ToLower() == "dalesjrd")
                        {
                            string pluno = (item.Attribute("pluno") == null) ? string.Empty : item.Attribute("pluno").Value;
                            SetAttributeDefaultValue(item, "plu-desc", pluno);
                        }
                        SetAttributeDefaultValue(item, "storeNumber", storeNumber);
                        SetAttributeDefaultValue(item, "terminalId", terminalNumber);
                        XElement row = TranslateItem(tableName.ToLower() + "Row", item);
                        table.Add(row);
                    }


                }
            }

            XElement synchHost = data.Element("synchHost");
            if (synchHost != null)
            {
                var tables = synchHost.Elements();
                foreach (var item in tables)
                {
                    string tableName = item.Attribute("name").Value;
                    if (!string.IsNullOrWhiteSpace(tableName))
                    {
                        // A table is created only inside the record loop, so a synchHost table
                        // with no records leaves no entry, unlike TableData.
                        var records = item.Elements("record");

                        foreach (var record in records)
                        {
                            XElement table;
                            if (result.ContainsKey(tableName))
                            {
                                table = result[tableName];
                            }
                            else
                            {
                                table = new XElement(tableName.ToLower() + "Table");
                                result.Add(tableName, table);
                            }

                            if (tableName.ToLower() == "dalesjrh")
                            {
                                SetAttributeDefaultValue(record, "taxamt_e", "0");
                                SetAttributeDefaultValue(record, "taxamt_f", "0");
                            }

                            if (tableName.ToLower() == "dalesjrd")
                            {
                                string pluno = (record.Attribute("pluno") == null) ? string.Empty : record.Attribute("pluno").Value;
                                SetAttributeDefaultValue(record, "plu-desc", pluno);
                            }

                            SetAttributeDefaultValue(record, "storeNumber", storeNumber);
                            SetAttributeDefaultValue(record, "terminalId", terminalNumber);
                            XElement row = TranslateItem(tableName.ToLower() + "Row", record);
                            table.Add(row);
                        }


                    }
                }
            }

            return result;
        }


        private static void DictInit()
        {
            // Add throws on a repeated key, so each key may appear only once. Keys must be
            // lowercase, because TranslateItem looks up names only after lowercasing them.
            atrName.Clear();
            atrName.Add("adjgiftcardsales", "adj-gift-card-sales");
            atrName.Add("begchange", "begchang");
            atrName.Add("beggiftcert", "beggift");
            atrName.Add("deptno", "deptN");
            atrName.Add("discseqno", "disc-apply-seqN");
            atrName.Add("disc_desc", "disc-desc");
            atrName.Add("drinkcouponvalue", "drink-coupon-value");
            atrName.Add("pludeptfullprice", "full-sellprice");
            atrName.Add("laborcost", "labor-cost");
            atrName.Add("laborflat", "labor-flat");
            atrName.Add("laborrate", "labor-rate");
            atrName.Add("misccouponvalue", "misc-coupon-value");
            atrName.Add("partycouponvalue", "party-coupon-value");
            atrName.Add("pluno", "pluN");
            atrName.Add("schend", "sch-end");
            atrName.Add("schhours", "sch-hours");
            atrName.Add("schstart", "sch-start");
            atrName.Add("seqno", "seqN");
            atrName.Add("taxamt_b", "taxamt-b");
            atrName.Add("taxamt_c", "taxamt-c");
            atrName.Add("taxamt_d", "taxamt-d");
            atrName.Add("taxamt_e", "taxamt-e");
            atrName.Add("taxamt_f", "taxamt-f");
            atrName.Add("tax_override", "tax-override");
            atrName.Add("lasttweek", "timeclos");
            atrName.Add("tweek", "timeopen");
            atrName.Add("transno", "transN");
            atrName.Add("trlineno", "trlineN");
            atrName.Add("trrefno", "trrefN");
            atrName.Add("unitcouponvalue", "unit-coupon-value");
            atrName.Add("storenumber", "storeN");
            atrName.Add("terminalid", "regN");
            // Two spellings can map to one output name: pludeptfullprice and pludept_fullprice
            // both become full-sellprice.
            atrName.Add("pludept_fullprice", "full-sellprice");
            atrName.Add("pct_sellprice", "pct-sellprice");
            atrName.Add("labor_rate", "labor-rate");
            atrName.Add("labor_flat", "labor-flat");
        }

        /// <summary>
        /// Both attributes are required; a missing one makes .Value throw. Repeated report names
        /// are kept as separate pairs because the result is a list.
        /// </summary>
        private static KeyValuePair<string, string> GetReportValues(XElement reportData)
        {
            string reportName = reportData.Attribute("reportname").Value;
            string reportText = reportData.Attribute("reporttext").Value;
            return new KeyValuePair<string, string>(reportName, reportText);
        }

        /// <summary>
        /// Keys keep the name as written, so "Sales" and "SALES" are separate entries even though
        /// both produce a salesTable element.
        /// </summary>
        private static XElement GetTableNode(string tableName, Dictionary<string, XElement> collection)
        {
            XElement table;
            if (collection.ContainsKey(tableName))
            {
                table = collection[tableName];
            }
            else
            {
                table = new XElement(tableName.ToLower() + "Table");
                collection.Add(tableName, table);
            }
            return table;
        }

        /// <summary>
        /// The extra attributes are written onto source itself, so the input XML keeps them after
        /// the call.
        /// </summary>
        private  static XElement RowData(string tableName, XElement source, string storeNumber, string terminalNumber)
        {

            if (tableName.ToLower() == "dalesjrh")
            {
                SetAttributeDefaultValue(source, "taxamt_e", "0");
                SetAttributeDefaultValue(source, "taxamt_f", "0");
            }

            if (tableName.ToLower() == "dalesjrd")
            {
                // plu-desc falls back to the pluno value, or to an empty string when pluno is
                // absent; an existing plu-desc is left unchanged.
                string pluno = (source.Attribute("pluno") == null) ? string.Empty : source.Attribute("pluno").Value;
                SetAttributeDefaultValue(source, "plu-desc", pluno);
            }

            // These defaults are added as storeNumber and terminalId, which TranslateItem
            // lowercases and maps to storeN and regN.
            SetAttributeDefaultValue(source, "storeNumber", storeNumber);
            SetAttributeDefaultValue(source, "terminalId", terminalNumber);
            return TranslateItem(tableName.ToLower() + "Row", source);
        }


        /// <summary>
        /// The value is set only when the attribute is absent; an attribute that is present but
        /// empty is kept as it is.
        /// </summary>
        private static void SetAttributeDefaultValue(XElement elem, string name, string value)
        {
            if (elem.Attribute(name) == null)
            {
                elem.SetAttributeValue(name, value);
            }
        }

        /// <summary>
        /// For example, pluno="123" becomes &lt;pluN&gt;123&lt;/pluN&gt;, taxamt_e="0" becomes
        /// &lt;taxamt-e&gt;0&lt;/taxamt-e&gt;, and an unmapped Foo="x" becomes
        /// &lt;foo&gt;x&lt;/foo&gt;.
        /// </summary>
        private static XElement TranslateItem(string elemName, XElement sourceElem)
        {
            XElement result = new XElement(elemName);
            foreach (var item in sourceElem.Attributes())
            {
                string elementName = item.Name.LocalName.ToLower();
                // The comparison uses the original, case-sensitive name, so only an attribute
                // named exactly table is dropped; one named TABLE is kept as a table element.
                if (item.Name != "table")
                {
                    if (atrName.ContainsKey(elementName))
                    {
                        elementName = atrName[elementName];
                    }
                    // Attributes become child elements in their order on the source element, and
                    // values are copied as text.
                    result.Add(new XElement(elementName) { Value = item.Value });
                }
            }
            return result;
        }
    }
}
