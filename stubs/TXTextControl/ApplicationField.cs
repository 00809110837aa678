// Stand-in for the host's document-editor control: fields, their collections and text frames,
// written from StructReport's callers.
using System.Collections;
using System.Collections.Generic;
using System.Drawing;

namespace TXTextControl
{
    public class TextField
    {
    }

    public class ApplicationField : TextField
    {
        private string _text = string.Empty;

        internal ApplicationField()
        {
            Name = string.Empty;
            Parameters = new string[0];
        }

        internal TextControl TextControl { get; set; }

        public int ID { get; set; }
        public string Name { get; set; }
        public string[] Parameters { get; internal set; }
        /// <summary>
        /// DoubledInputPosition, Editable and ShowActivated are only stored in this stub and
        /// nothing reads them; in the real control they govern the input positions and highlighting
        /// at the field and whether its text can be edited.
        /// </summary>
        public bool DoubledInputPosition { get; set; }
        public bool Editable { get; set; }
        public bool ShowActivated { get; set; }

        // One-based text position in the field's text part.
        public int Start { get; internal set; }

        // Place in twips.
        public Rectangle Bounds { get; internal set; }

        public string Text
        {
            get { return _text; }
            set
            {
                _text = value ?? string.Empty;
                if (TextControl != null)
                    TextControl.LayOut();
            }
        }
    }

    public interface IFormattedText
    {
        ApplicationFieldCollection ApplicationFields { get; }
    }

    public class ApplicationFieldCollection : IEnumerable<ApplicationField>
    {
        private readonly TextControl _textControl;
        private readonly TextFrame _textFrame;

        // The main text's fields when textFrame is null, else the frame's.
        internal ApplicationFieldCollection(TextControl textControl, TextFrame textFrame)
        {
            _textControl = textControl;
            _textFrame = textFrame;
        }

        public void Add(ApplicationField field)
        {
            if (_textFrame == null)
            {
                _textControl.AddField(field);
                return;
            }
            _textFrame.Fields.Add(field);
            field.TextControl = _textFrame.TextControl;
            if (field.TextControl != null)
                field.TextControl.LayOut();
        }

        // The field at the input position, or null while a drawing frame is selected.
        public ApplicationField GetItem()
        {
            TextControl textControl = _textControl ?? _textFrame.TextControl;
            return textControl.Drawings.GetItem() == null ? textControl.InputField : null;
        }

        public IEnumerator<ApplicationField> GetEnumerator()
        {
            return (_textFrame == null ? _textControl.MainFields() : _textFrame.Fields).GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    public class TextFrame : IFormattedText
    {
        internal readonly List<ApplicationField> Fields = new List<ApplicationField>();

        public TextFrame(Size size)
        {
            Size = size;
            ApplicationFields = new ApplicationFieldCollection(null, this);
        }

        internal TextControl TextControl { get; set; }
        internal Size Size { get; private set; }
        internal Point Location { get; set; }

        public string Name { get; set; }
        public int Transparency { get; set; }
        public ApplicationFieldCollection ApplicationFields { get; private set; }
    }

    public class TextFrameCollection
    {
        internal readonly List<TextFrame> Frames = new List<TextFrame>();
        private readonly TextControl _textControl;

        internal TextFrameCollection(TextControl textControl)
        {
            _textControl = textControl;
        }

        public void Add(TextFrame textFrame, Point location)
        {
            textFrame.TextControl = _textControl;
            textFrame.Location = location;
            textFrame.Fields.ForEach(field => field.TextControl = _textControl);
            Frames.Add(textFrame);
            _textControl.LayOut();
        }
    }
}
