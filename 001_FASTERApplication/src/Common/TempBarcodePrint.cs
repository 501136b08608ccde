/*
 * Holds a read-only part record for barcode label printing and supplies static helpers that draw
 * Code 39 barcodes with the Telerik RadBarcode control. GenerateBarcode returns PNG bytes scaled
 * to an exact pixel size through ResizeImage. RenderBarcodeControl instead renders the control to
 * HTML markup, which the label methods insert into label table templates once per label.
 * AssignBarcodeValue places a value into one of three label text lines, chosen by an application
 * setting's value.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Text;
using System.Web.UI;
using System.Web.UI.WebControls;

using FASTER.Application.FieldConfiguration;

using Telerik.Web.UI;

namespace FASTER.Application.Common
{
    [Serializable]
    public class TempBarcodePrint
    {
        /// <summary>
        /// The fields are readonly and set only by the full constructor. The parameterless
        /// constructor leaves them at their defaults: 0, null and 0m.
        /// </summary>
        private readonly int _partID;
        private readonly string _partNumber;
        private readonly string _storeroomDescEx;
        private readonly string _binLocation;
        private readonly string _partName;
        private readonly decimal _sumQtyLeft;

        public TempBarcodePrint()
        {
        }

        public TempBarcodePrint(int partID, string partNumber, string storeroomDescEx, string binLocation, string partName, decimal sumQtyLeft)
        {
            _partID = partID;
            _partName = partName;
            _partNumber = partNumber;
            _storeroomDescEx = storeroomDescEx;
            _binLocation = binLocation;
            _sumQtyLeft = sumQtyLeft;
        }

        #region Public Properties

        public int PartID
        {
            get { return _partID; }
        }

        public string PartNumber
        {
            get { return _partNumber; }
        }

        public string StoreroomDescEx
        {
            get { return _storeroomDescEx; }
        }

        public string BinLocation
        {
            get { return _binLocation; }
        }

        public string PartName
        {
            get { return _partName; }
        }

        public decimal SumQtyLeft
        {
            get { return _sumQtyLeft; }
        }

        #endregion Public Properties

        /// <summary>
        /// Draws Code 39 with no text or checksum under the bars. The control's image is then
        /// redrawn onto a width×height bitmap, so the PNG always has exactly those pixel
        /// dimensions.
        /// </summary>
        public static byte[] GenerateBarcode(string barcode, int width, int height)
        {
            RadBarcode rdBarCode = new RadBarcode();
            rdBarCode.OutputType = BarcodeOutputType.Image;
            rdBarCode.Type = BarcodeType.Code39;
            rdBarCode.Text = barcode;
            rdBarCode.LineWidth = 0;
            rdBarCode.Width = Unit.Pixel(width);
            rdBarCode.Height = Unit.Pixel(height);
            rdBarCode.ShowText = false;
            rdBarCode.ShowChecksum = false;

            System.Drawing.Image image = rdBarCode.GetImage();
            image = ResizeImage(image, width, height);

            using (MemoryStream ms = new MemoryStream())
            {
                image.Save(ms, ImageFormat.Png);
                return ms.ToArray();
            }
        }

        /// <summary>
        /// Stretches the whole source image into a new width×height bitmap that keeps the source
        /// DPI. Aspect ratio is not preserved, so a 200×50 image resized to 100×100 is squeezed
        /// horizontally and stretched vertically.
        /// </summary>
        public static Bitmap ResizeImage(System.Drawing.Image image, int width, int height)
        {
            var destRect = new Rectangle(0, 0, width, height);
            var destImage = new Bitmap(width, height);

            destImage.SetResolution(image.HorizontalResolution, image.VerticalResolution);

            using (var graphics = Graphics.FromImage(destImage))
            {
                // SourceCopy overwrites destination pixels instead of blending them, and the
                // quality settings favour smooth scaling over speed.
                graphics.CompositingMode = System.Drawing.Drawing2D.CompositingMode.SourceCopy;
                graphics.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.HighQuality;
                graphics.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;
                graphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality;
                graphics.PixelOffsetMode = System.Drawing.Drawing2D.PixelOffsetMode.HighQuality;

                using (var wrapMode = new ImageAttributes())
                {
                    // TileFlipXY mirrors the source beyond its edges, so bicubic sampling at the
                    // border does not pull in transparent pixels and leave a faint outline.
                    wrapMode.SetWrapMode(System.Drawing.Drawing2D.WrapMode.TileFlipXY);
                    graphics.DrawImage(image, destRect, 0, 0, image.Width, image.Height, GraphicsUnit.Pixel, wrapMode);
                }
            }

            return destImage;
        }

        /// <summary>
        /// Appends one filled template per label, so a count of 0 or less yields an empty string.
        /// The template arguments are the barcode HTML, the part number, then the three text lines.
        /// The barcode is rendered again on each pass, 48 px high at the control's default width.
        /// </summary>
        public static string GenerateBarcodeTableInnerHTMLForLabelSize4X1(string partNumber, string line1, string line2, string line3, int noOfLabelsToPrint)
        {
            StringBuilder sb = new StringBuilder();

            for (int a = 1; a <= noOfLabelsToPrint; a++)
            {
                sb.AppendFormat(StringResources.LabelSize4X1HtmlTable, RenderBarcodeControl(partNumber, 48), partNumber, line1, line2, line3);
            }

            return sb.ToString();
        }

        public static string GenerateBarcodeTableInnerHTMLForLabelSize4X2(string partNumber, string line1, string line2, string line3, int noOfLabelsToPrint)
        {
            StringBuilder sb = new StringBuilder();

            for (int a = 1; a <= noOfLabelsToPrint; a++)
            {
                // The 4X2 label uses a taller 100 px barcode fixed at 370 px wide.
                sb.AppendFormat(StringResources.LabelSize4X2HtmlTable, RenderBarcodeControl(partNumber, 100, 370), partNumber, line1, line2, line3);
            }

            return sb.ToString();
        }

        /// <summary>
        /// A width of 0 or less keeps the control's own width, and LineWidth is 4 here versus 0 in
        /// GenerateBarcode. The result is the control's rendered HTML, not image bytes.
        /// </summary>
        public static string RenderBarcodeControl(string barcode, int height, int width = 0)
        {
            RadBarcode rdBarCode = new RadBarcode();
            rdBarCode.OutputType = BarcodeOutputType.Image;
            rdBarCode.Type = BarcodeType.Code39;
            rdBarCode.Text = barcode;
            rdBarCode.LineWidth = 4;
            rdBarCode.Height = Unit.Pixel(height);

            if (width > 0)
            {
                rdBarCode.Width = Unit.Pixel(width);
            }

            rdBarCode.ShowText = false;
            rdBarCode.ShowChecksum = false;

            StringBuilder sb = new StringBuilder();
            rdBarCode.RenderControl(new HtmlTextWriter(new StringWriter(sb)));

            return sb.ToString();
        }

        /// <summary>
        /// A setting value of "1", "2" or "3" writes value into line[0], line[1] or line[2]. A null
        /// setting or any other value leaves line unchanged. The array needs at least three
        /// elements when the setting is "3".
        /// </summary>
        public static void AssignBarcodeValue(ApplicationSettingsInfo applicationSettingsInfo, string value, string[] line)
        {
            if (applicationSettingsInfo != null)
            {
                switch (applicationSettingsInfo.Value)
                {
                    case "1":
                        line[0] = value;
                        break;

                    case "2":
                        line[1] = value;
                        break;

                    case "3":
                        line[2] = value;
                        break;
                }
            }
        }
    }
}
