using System;
using System.Collections.Generic;
using System.Xml;

namespace PresenterAPI.WebServices.Components
{
    /// <summary>
    /// A note of a contact on a scene.
    /// </summary>
    public class Note
    {
        public int id;
        public string contactid;
        public int sceneid;
        public string text;

        /// <summary>
        /// Reads the &lt;note&gt; of a data node.
        /// </summary>
        public static object fromResponseXml(XmlNode dataNode)
        {
            return fromNoteXml(dataNode.SelectSingleNode("note"));
        }

        /// <summary>
        /// Reads every &lt;note&gt; of a data node into a List&lt;Note&gt;.
        /// </summary>
        public static object fromResponseArray(XmlNode dataNode)
        {
            List<Note> notes = new List<Note>();
            foreach (XmlNode xNote in dataNode.SelectNodes("note"))
                notes.Add(fromNoteXml(xNote));
            return notes;
        }

        private static Note fromNoteXml(XmlNode xNote)
        {
            Note note = new Note();
            note.id = Convert.ToInt32(xNote.SelectSingleNode("id").InnerText);
            note.contactid = xNote.SelectSingleNode("contactid").InnerText;
            note.sceneid = Convert.ToInt32(xNote.SelectSingleNode("sceneid").InnerText);
            note.text = xNote.SelectSingleNode("text").InnerText;
            return note;
        }
    }
}
