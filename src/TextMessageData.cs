/*
 * Describes one block of text-message layout as plain data: a spacing value and a list of entries.
 * Each entry has a type, value, alignment, size, colour, dimensions, two ids and an optional
 * action with four string values.
 */
using System.Collections.Generic;

public class TextMessageData
{
    public int spacing { get; set; }
    public List<Datum> data { get; set; }

    public class Action
    {
        public string action_type { get; set; }
        public string value1 { get; set; }
        public string value2 { get; set; }
        public string value3 { get; set; }
        public string value4 { get; set; }
    }

    public class Datum
    {
        /// <summary>
        /// type and alignment are strings; nothing here converts them to eType or eAlignment.
        /// </summary>
        public string type { get; set; }
        public string value { get; set; }
        public string alignment { get; set; }
        public int textsize { get; set; }
        public string color { get; set; }
        public Action action { get; set; }
        public float width { get; set; }
        public float height { get; set; }
        public int gachaid { get; set; }
        public int eventid { get; set; }
    }

    public enum eAlignment
    {
        left = 0,
        center = 1,
        right = 2,
    }

    public enum eType
    {
        text = 0,
        img = 1,
        box = 2,
        button = 3,
    }
}
