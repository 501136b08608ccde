// Stands in for Telerik UI for ASP.NET AJAX (Telerik.Web.UI.RadBarcode): written from the project's
// calls. Draws Code 39 symbols (the only type the project uses) into a bitmap and renders them as
// an img with a PNG data URI.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace Telerik.Web.UI
{
    /// <summary>
    /// Builds a Code 39 bar pattern from Text, with a '*' added at each end, and draws it into a
    /// bitmap whose width comes from a pixel Width when set. Render then writes that bitmap as an
    /// img tag with a PNG data URI. Modules lists one entry per narrow unit, and GetImage draws
    /// those entries as bars.
    /// </summary>
    public enum BarcodeType
    {
        Code39 = 0
    }

    public enum BarcodeOutputType
    {
        Image = 0
    }

    public class RadBarcode : WebControl
    {
        // Code 39: nine elements per character, bar first and alternating with spaces; 'w' is
        // wide, 'n' narrow; exactly three wide elements each.
        private static readonly Dictionary<char, string> Patterns = new Dictionary<char, string>
        {
            { '0', "nnnwwnwnn" }, { '1', "wnnwnnnnw" }, { '2', "nnwwnnnnw" }, { '3', "wnwwnnnnn" },
            { '4', "nnnwwnnnw" }, { '5', "wnnwwnnnn" }, { '6', "nnwwwnnnn" }, { '7', "nnnwnnwnw" },
            { '8', "wnnwnnwnn" }, { '9', "nnwwnnwnn" }, { 'A', "wnnnnwnnw" }, { 'B', "nnwnnwnnw" },
            { 'C', "wnwnnwnnn" }, { 'D', "nnnnwwnnw" }, { 'E', "wnnnwwnnn" }, { 'F', "nnwnwwnnn" },
            { 'G', "nnnnnwwnw" }, { 'H', "wnnnnwwnn" }, { 'I', "nnwnnwwnn" }, { 'J', "nnnnwwwnn" },
            { 'K', "wnnnnnnww" }, { 'L', "nnwnnnnww" }, { 'M', "wnwnnnnwn" }, { 'N', "nnnnwnnww" },
            { 'O', "wnnnwnnwn" }, { 'P', "nnwnwnnwn" }, { 'Q', "nnnnnnwww" }, { 'R', "wnnnnnwwn" },
            { 'S', "nnwnnnwwn" }, { 'T', "nnnnwnwwn" }, { 'U', "wwnnnnnnw" }, { 'V', "nwwnnnnnw" },
            { 'W', "wwwnnnnnn" }, { 'X', "nwnnwnnnw" }, { 'Y', "wwnnwnnnn" }, { 'Z', "nwwnwnnnn" },
            { '-', "nwnnnnwnw" }, { '.', "wwnnnnwnn" }, { ' ', "nwwnnnwnn" }, { '*', "nwnnwnwnn" },
            { '$', "nwnwnwnnn" }, { '/', "nwnwnnnwn" }, { '+', "nwnnnwnwn" }, { '%', "nnnwnwnwn" }
        };

        private const int WideRatio = 3;

        /// <summary>
        /// Type is read nowhere in this stub, so the symbol is always Code 39. The Telerik control
        /// uses this property to draw other symbologies, such as QR codes.
        /// </summary>
        public BarcodeType Type { get; set; }
        public BarcodeOutputType OutputType { get; set; }
        public string Text { get; set; }

        /// <summary>Width in pixels of a narrow bar; 0 fits the symbol to Width.</summary>
        public int LineWidth { get; set; }

        public bool ShowText { get; set; }
        public bool ShowChecksum { get; set; }

        /// <summary>The symbol's modules: true for bar, false for space, one entry per narrow unit.</summary>
        internal List<bool> Modules()
        {
            string text = "*" + (Text ?? string.Empty).ToUpperInvariant() + "*";
            var modules = new List<bool>();
            for (int c = 0; c < text.Length; c++)
            {
                string pattern;
                if (!Patterns.TryGetValue(text[c], out pattern))
                    throw new ArgumentException(string.Format("Character '{0}' cannot be encoded in Code 39.", text[c]));
                for (int i = 0; i < pattern.Length; i++)
                {
                    int units = pattern[i] == 'w' ? WideRatio : 1;
                    for (int u = 0; u < units; u++)
                        modules.Add(i % 2 == 0);
                }
                if (c < text.Length - 1)
                    modules.Add(false); // inter-character gap
            }
            return modules;
        }

        public System.Drawing.Image GetImage()
        {
            List<bool> modules = Modules();
            int quiet = 10;
            int moduleWidth = LineWidth > 0 ? LineWidth : 1;
            int naturalWidth = modules.Count * moduleWidth + 2 * quiet * moduleWidth;
            int width = Width.Type == UnitType.Pixel && Width.Value > 0 ? (int)Width.Value : naturalWidth;
            int height = Height.Type == UnitType.Pixel && Height.Value > 0 ? (int)Height.Value : 50;
            int textHeight = ShowText ? 14 : 0;

            var bitmap = new Bitmap(Math.Max(1, width), Math.Max(1, height));
            using (Graphics graphics = Graphics.FromImage(bitmap))
            {
                graphics.Clear(Color.White);
                float unit = (float)width / (modules.Count + 2 * quiet);
                for (int i = 0; i < modules.Count; i++)
                {
                    if (modules[i])
                        graphics.FillRectangle(Brushes.Black, (quiet + i) * unit, 0, unit, Math.Max(1, height - textHeight));
                }
                if (ShowText)
                {
                    using (var font = new Font(FontFamily.GenericMonospace, 9))
                    {
                        var format = new StringFormat { Alignment = StringAlignment.Center };
                        graphics.DrawString(Text ?? string.Empty, font, Brushes.Black, new RectangleF(0, height - textHeight, width, textHeight), format);
                    }
                }
            }
            return bitmap;
        }

        protected override void Render(HtmlTextWriter writer)
        {
            string data;
            using (System.Drawing.Image image = GetImage())
            using (var stream = new MemoryStream())
            {
                image.Save(stream, ImageFormat.Png);
                data = Convert.ToBase64String(stream.ToArray());
            }
            if (!string.IsNullOrEmpty(ID))
                writer.AddAttribute(HtmlTextWriterAttribute.Id, ClientID);
            writer.AddAttribute(HtmlTextWriterAttribute.Src, "data:image/png;base64," + data);
            writer.AddAttribute(HtmlTextWriterAttribute.Alt, Text ?? string.Empty);
            writer.RenderBeginTag(HtmlTextWriterTag.Img);
            writer.RenderEndTag();
        }
    }
}
