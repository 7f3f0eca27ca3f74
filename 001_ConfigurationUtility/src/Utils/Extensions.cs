using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows;
using System.Xml;
using ConfigurationUtility.LoggingSystem;

namespace ConfigurationUtility.Utils
{
    /// <summary>
    /// Extension methods for strings and configuration dictionaries, and the main window placement store.
    /// </summary>
    public static class Extensions
    {
        // The main window placement is kept beside the logger configuration.
        private const string WindowPlacementFileName = "PdcuWindowPlacement.txt";

        /// <summary>
        /// Returns true when the text is well-formed XML.
        /// </summary>
        public static bool IsXML(this string text)
        {
            if (string.IsNullOrWhiteSpace(text))
            {
                return false;
            }

            try
            {
                new XmlDocument().LoadXml(text);
                return true;
            }
            catch (XmlException)
            {
                return false;
            }
        }

        /// <summary>
        /// Removes the white space and line breaks that an xpath written in the option xml carries.
        /// </summary>
        public static string TrimXPath(this string xpath)
        {
            return Regex.Replace(xpath, @"\s+", string.Empty);
        }

        /// <summary>
        /// Replaces the word where it stands as a whole token (not inside a longer name or prefixed name).
        /// </summary>
        public static string ReplaceWholeWord(this string text, string word, string replacement)
        {
            return Regex.Replace(text, @"(?<![\w:])" + Regex.Escape(word) + @"(?![\w:])", replacement.Replace("$", "$$"));
        }

        /// <summary>
        /// Returns true when both dictionaries hold the same features with the same option and control.
        /// </summary>
        public static bool Compare(this Dictionary<string, Tuple<string, string>> first, Dictionary<string, Tuple<string, string>> second)
        {
            if (first == null || second == null)
            {
                return first == second;
            }

            if (first.Count != second.Count)
            {
                return false;
            }

            foreach (var pair in first)
            {
                Tuple<string, string> other;
                if (!second.TryGetValue(pair.Key, out other) || !Equals(pair.Value, other))
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Reads the window placement stored by SaveWindowPlacement and applies it to the window.
        /// </summary>
        public static void LoadWindowPlacement(Window window)
        {
            Log.Enter();

            string windowPlacement = string.Empty;
            try
            {
                string file = GetWindowPlacementFile();
                if (File.Exists(file))
                {
                    windowPlacement = File.ReadAllText(file).Trim();
                }
            }
            catch (Exception e)
            {
                Log.Exception(LogLevel.Error, e, "Failed to read the window placement.");
            }

            if (string.IsNullOrEmpty(windowPlacement))
            {
                Log.Exit("No window placement values stored.");
                return;
            }

            NativeMethods.WINDOWPLACEMENT placement = new NativeMethods.WINDOWPLACEMENT();
            try
            {
                int[] values = windowPlacement.Split('|').Select(s => Convert.ToInt32(s)).ToArray();
                placement.length = values[0];
                placement.flags = values[1];
                placement.showCmd = values[2];
                placement.minPosition.X = values[3];
                placement.minPosition.Y = values[4];
                placement.maxPosition.X = values[5];
                placement.maxPosition.Y = values[6];
                placement.normalPosition.Left = values[7];
                placement.normalPosition.Top = values[8];
                placement.normalPosition.Right = values[9];
                placement.normalPosition.Bottom = values[10];
            }
            catch (Exception e)
            {
                Log.Exception(LogLevel.Error, e, "Failed to load the stored window placement.");
                Log.Exit();
                return;
            }

            NativeMethods.SetWindowPlacement(window, placement, false);
            Log.Exit();
        }

        /// <summary>
        /// Stores the window placement so that the next start restores it.
        /// </summary>
        public static void SaveWindowPlacement(Window window)
        {
            Log.Enter();
            try
            {
                NativeMethods.WINDOWPLACEMENT placement = NativeMethods.GetWindowPlacement(window);
                string windowPlacement = placement.length + "|" + placement.flags + "|" + placement.showCmd + "|" + placement.minPosition.X + "|" + placement.minPosition.Y + "|" + placement.maxPosition.X + "|" + placement.maxPosition.Y + "|" + placement.normalPosition.Left + "|" + placement.normalPosition.Top + "|" + placement.normalPosition.Right + "|" + placement.normalPosition.Bottom;
                File.WriteAllText(GetWindowPlacementFile(), windowPlacement);
            }
            catch (Exception e)
            {
                Log.Exception(LogLevel.Error, e, "Failed to store the window placement.");
            }
            Log.Exit();
        }

        private static string GetWindowPlacementFile()
        {
            return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), WindowPlacementFileName);
        }
    }
}
