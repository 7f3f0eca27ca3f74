// Stand-in for the native MsiModule behind part 002's IJWProxy (the module itself is outside code).
// GetAllMsiProperty reads the Property table of a real .msi file: the .msi is an OLE compound file
// (read with the OpenMcdf package); the table and its string pool are decoded here.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml;
using OpenMcdf;

namespace PackagingUtility.NativeModules
{
    public static class MsiModule
    {
        /// <summary>
        /// In: &lt;Language&gt;LCID&lt;/Language&gt;&lt;File&gt;path of the .msi&lt;/File&gt;.
        /// Out: &lt;MSI_PROPERTIES&gt; with one element per row of the Property table, named after
        /// the property and holding its value. The stand-in has no language transforms, so the
        /// language is not used.
        /// </summary>
        public static string GetAllMsiProperty(string xmlIn)
        {
            XmlDocument input = new XmlDocument();
            input.LoadXml("<IN>" + xmlIn + "</IN>");
            XmlNode file = input.DocumentElement.SelectSingleNode("File");
            if (file == null)
            {
                throw new ArgumentException("No File given", "xmlIn");
            }

            StringBuilder output = new StringBuilder();
            XmlWriterSettings settings = new XmlWriterSettings { OmitXmlDeclaration = true };
            using (XmlWriter writer = XmlWriter.Create(output, settings))
            {
                writer.WriteStartElement("MSI_PROPERTIES");
                foreach (KeyValuePair<string, string> property in ReadPropertyTable(file.InnerText))
                {
                    try
                    {
                        writer.WriteElementString(XmlConvert.VerifyName(property.Key), property.Value);
                    }
                    catch (XmlException)
                    {
                        // a property whose name is no XML name cannot be handed on
                    }
                }
                writer.WriteEndElement();
            }
            return output.ToString();
        }

        /// <summary>
        /// Reads the rows of the Property table (Property, Value) in their stored order.
        /// </summary>
        public static List<KeyValuePair<string, string>> ReadPropertyTable(string msiPath)
        {
            List<KeyValuePair<string, string>> rows = new List<KeyValuePair<string, string>>();
            using (RootStorage root = RootStorage.OpenRead(msiPath))
            {
                byte[] pool = ReadStream(root, EncodeTableName("_StringPool"));
                byte[] data = ReadStream(root, EncodeTableName("_StringData"));
                byte[] table = ReadStream(root, EncodeTableName("Property"));

                bool longRefs;
                List<string> strings = ReadStrings(pool, data, out longRefs);
                int refSize = longRefs ? 3 : 2;
                int rowCount = table.Length / (2 * refSize);

                for (int row = 0; row < rowCount; row++)
                {
                    string name = GetString(strings, ReadRef(table, row * refSize, refSize));
                    string value = GetString(strings, ReadRef(table, (rowCount + row) * refSize, refSize));
                    if (!string.IsNullOrEmpty(name))
                    {
                        rows.Add(new KeyValuePair<string, string>(name, value ?? ""));
                    }
                }
            }
            return rows;
        }

        private static byte[] ReadStream(RootStorage root, string name)
        {
            using (CfbStream stream = root.OpenStream(name))
            using (MemoryStream copy = new MemoryStream())
            {
                stream.CopyTo(copy);
                return copy.ToArray();
            }
        }

        private static int ReadRef(byte[] table, int offset, int refSize)
        {
            int value = table[offset] | (table[offset + 1] << 8);
            if (refSize == 3)
            {
                value |= table[offset + 2] << 16;
            }
            return value;
        }

        private static string GetString(List<string> strings, int id)
        {
            return (id > 0 && id < strings.Count) ? strings[id] : null;
        }

        /// <summary>
        /// Decodes the string pool: a header (code page, flag of 3-byte string references) and one
        /// (length, reference count) pair per string id from 1 on; the bytes are in _StringData.
        /// </summary>
        private static List<string> ReadStrings(byte[] pool, byte[] data, out bool longRefs)
        {
            int header = BitConverter.ToInt32(pool, 0);
            longRefs = (header & 0x80000000) != 0;
            int codePage = header & 0x7FFFFFFF;

            Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);
            Encoding encoding = codePage == 0 ? Encoding.Latin1 : Encoding.GetEncoding(codePage);

            List<string> strings = new List<string>();
            strings.Add(null); // id 0 is the null string
            int entries = pool.Length / 4;
            int offset = 0;
            for (int i = 1; i < entries; i++)
            {
                int length = BitConverter.ToUInt16(pool, i * 4);
                int refCount = BitConverter.ToUInt16(pool, i * 4 + 2);
                if (length == 0 && refCount != 0 && i + 1 < entries)
                {
                    // a string of 64k or more: the high word stands in the reference count
                    // field, the low word in the next entry
                    i++;
                    length = (refCount << 16) + BitConverter.ToUInt16(pool, i * 4);
                }
                strings.Add(encoding.GetString(data, offset, length));
                offset += length;
            }
            return strings;
        }

        /// <summary>
        /// Name of a table's stream in the compound file: the marker 0x4840, then the name packed
        /// two characters to a char (0x3800 + a + (b &lt;&lt; 6)), a last odd one as 0x4800 + a,
        /// each character taken from 0-9, A-Z, a-z, '.', '_' as 0..63.
        /// </summary>
        private static string EncodeTableName(string name)
        {
            StringBuilder encoded = new StringBuilder();
            encoded.Append((char)0x4840);
            for (int i = 0; i < name.Length; i++)
            {
                int first = Mime(name[i]);
                if (first < 0)
                {
                    encoded.Append(name[i]);
                    continue;
                }
                int second = (i + 1 < name.Length) ? Mime(name[i + 1]) : -1;
                if (second >= 0)
                {
                    encoded.Append((char)(0x3800 + first + (second << 6)));
                    i++;
                }
                else
                {
                    encoded.Append((char)(0x4800 + first));
                }
            }
            return encoded.ToString();
        }

        private static int Mime(char c)
        {
            if (c >= '0' && c <= '9') return c - '0';
            if (c >= 'A' && c <= 'Z') return c - 'A' + 10;
            if (c >= 'a' && c <= 'z') return c - 'a' + 36;
            if (c == '.') return 62;
            if (c == '_') return 63;
            return -1;
        }
    }
}
