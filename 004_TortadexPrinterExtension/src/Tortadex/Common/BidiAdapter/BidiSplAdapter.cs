/*
 * Reads the consumables of a printer through the Windows bidi interface IBidiSpl (bidispl.h):
 * "GetAll" on \Printer.Consumables gives, per consumable, :Type, :Level (percent) and :Color.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using Tortadex.Common.Diagnostics;

namespace Tortadex.Common.BidiAdapter
{
    internal sealed class BidiSplAdapter : IBidiAdapter
    {
        private const string ConsumablesSchema = @"\Printer.Consumables";
        private const string ActionGetAll = "GetAll";
        private const uint BidiAccessUser = 2;
        private const uint BidiInt = 1;
        private const uint BidiString = 4;
        private const uint BidiText = 5;
        private const uint BidiEnum = 6;

        private static readonly Guid ClsidBidiSpl = new Guid("2A614240-A4C5-4C33-BD87-1BC709331639");
        private static readonly Guid ClsidBidiRequest = new Guid("B9162A23-45F9-47CC-80F5-FE0FE9B9E1A2");

        private readonly string _printerName;

        public BidiSplAdapter(string printerName)
        {
            _printerName = printerName;
        }

        public Dictionary<TonerType, int> GetTonerLevel()
        {
            Log.Enter("printer={0}", _printerName);

            var values = new Dictionary<string, object>();
            IBidiSpl bidi = (IBidiSpl)Activator.CreateInstance(Type.GetTypeFromCLSID(ClsidBidiSpl, true));
            try
            {
                bidi.BindDevice(_printerName, BidiAccessUser);
                try
                {
                    IBidiRequest request = (IBidiRequest)Activator.CreateInstance(Type.GetTypeFromCLSID(ClsidBidiRequest, true));
                    request.SetSchema(ConsumablesSchema);
                    bidi.SendRecv(ActionGetAll, request);

                    int hr = request.GetResult();
                    if (hr < 0)
                    {
                        Log.Exit("The printer answered hr=0x{0:X8}", hr);
                        return new Dictionary<TonerType, int>();
                    }

                    uint count = request.GetEnumCount();
                    for (uint i = 0; i < count; i++)
                    {
                        ReadOutput(request, i, values);
                    }
                }
                finally
                {
                    bidi.UnbindDevice();
                }
            }
            finally
            {
                Marshal.ReleaseComObject(bidi);
            }

            Dictionary<TonerType, int> levels = ToTonerLevels(values);
            Log.Exit("{0} toner levels", levels.Count);
            return levels;
        }

        /// <summary>
        /// Picks the toner levels out of the consumables' values (schema path → value): a consumable
        /// counts when its :Type is Toner, its :Level is known (0..100) and its :Color (or else its name)
        /// names a toner color.
        /// </summary>
        internal static Dictionary<TonerType, int> ToTonerLevels(Dictionary<string, object> values)
        {
            var levels = new Dictionary<TonerType, int>();
            const string levelSuffix = ":Level";

            foreach (KeyValuePair<string, object> value in values)
            {
                if (!value.Key.EndsWith(levelSuffix, StringComparison.OrdinalIgnoreCase) || !(value.Value is int))
                {
                    continue;
                }

                int level = (int)value.Value;
                if (level < 0 || level > 100)
                {
                    continue;
                }

                string consumable = value.Key.Substring(0, value.Key.Length - levelSuffix.Length);
                object type;
                if (!values.TryGetValue(consumable + ":Type", out type) || !"Toner".Equals(type as string, StringComparison.OrdinalIgnoreCase))
                {
                    continue;
                }

                object color;
                string colorName = values.TryGetValue(consumable + ":Color", out color) && color is string ? (string)color : consumable;

                foreach (TonerType toner in Enum.GetValues(typeof(TonerType)))
                {
                    if (colorName.IndexOf(toner.ToString(), StringComparison.OrdinalIgnoreCase) >= 0 && !levels.ContainsKey(toner))
                    {
                        levels.Add(toner, level);
                        break;
                    }
                }
            }

            return levels;
        }

        private static void ReadOutput(IBidiRequest request, uint index, Dictionary<string, object> values)
        {
            IntPtr schema;
            uint type;
            IntPtr data;
            uint size;
            request.GetOutputData(index, out schema, out type, out data, out size);
            try
            {
                string path = Marshal.PtrToStringUni(schema);
                if (path == null)
                {
                    return;
                }

                if (type == BidiInt && size >= 4)
                {
                    values[path] = Marshal.ReadInt32(data);
                }
                else if ((type == BidiString || type == BidiText || type == BidiEnum) && data != IntPtr.Zero)
                {
                    values[path] = Marshal.PtrToStringUni(data, (int)size / 2).TrimEnd('\0');
                }
            }
            finally
            {
                Marshal.FreeCoTaskMem(schema);
                Marshal.FreeCoTaskMem(data);
            }
        }

        [ComImport, Guid("D580DC0E-DE39-4649-BAA8-BF0B85A03A97"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
        private interface IBidiSpl
        {
            void BindDevice([MarshalAs(UnmanagedType.LPWStr)] string deviceName, uint access);

            void UnbindDevice();

            void SendRecv([MarshalAs(UnmanagedType.LPWStr)] string action, IBidiRequest request);

            void MultiSendRecv([MarshalAs(UnmanagedType.LPWStr)] string action, [MarshalAs(UnmanagedType.IUnknown)] object requestContainer);
        }

        [ComImport, Guid("8F348BD7-4B47-4755-8A9D-0F422DF3DC89"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
        private interface IBidiRequest
        {
            void SetSchema([MarshalAs(UnmanagedType.LPWStr)] string schema);

            void SetInputData(uint type, IntPtr data, uint size);

            int GetResult();

            void GetOutputData(uint index, out IntPtr schema, out uint type, out IntPtr data, out uint size);

            uint GetEnumCount();
        }
    }
}
