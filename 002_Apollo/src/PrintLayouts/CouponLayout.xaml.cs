/*
 * Shows a printable coupon window bound to a CouponPrintObject, with an optional footer image.
 * When the window loads, it hides the details border if there are no details, or sizes it to fit
 * the details text. It then fills the footer image from downloaded or supplied bytes.
 * CouponPrintObject is a value type, so the binding context and the stored field each hold their
 * own copy.
 */
using Apollo.Observables;
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace Apollo.PrintLayouts
{
    /// <summary>
    /// Interaction logic for coupon.xaml
    /// </summary>
    public partial class CouponLayout : Window
    {
        private CouponPrintObject _couponPrintObject;
        private byte[] _imageByte;

        public CouponLayout(CouponPrintObject printObjectDetails, byte[] imageByte = null)
        {
            // The data context is set before InitializeComponent, so bindings built from the
            // markup already have their source.
            this.DataContext = printObjectDetails;

            this.InitializeComponent();
            this._couponPrintObject = printObjectDetails;
            this._imageByte = imageByte;
        }

        /// <summary>
        /// Sizing and the image load run here because they read the rendered controls' fonts and
        /// heights.
        /// </summary>
        private void CouponLayout_Loaded(object sender, RoutedEventArgs e)
        {
            if (String.IsNullOrWhiteSpace(this._couponPrintObject.Details))
            {
                this.BorderDetails.Visibility = Visibility.Collapsed;
            }
            else
            {
                this.BorderDetails.Width = this.MeasureString(this._couponPrintObject.Details);
            }

            // Whatever its source, the footer image is capped at 392 by 60 units.
            this.FooterImage.MaxWidth = 392; this.FooterImage.MaxHeight = 60;

            // With neither bytes nor an address, the footer image keeps no source.
            if (this._imageByte is null && String.IsNullOrWhiteSpace(this._couponPrintObject.FooterImageURI))
            {
                return;
            }

            // A non-blank address takes priority and replaces any bytes passed to the constructor.
            // The download blocks until it finishes, and a failed download throws here.
            if (!String.IsNullOrWhiteSpace(this._couponPrintObject.FooterImageURI))
            {
                using (HttpClient client = new HttpClient())
                {
                    this._imageByte = client.GetByteArrayAsync(this._couponPrintObject.FooterImageURI).Result;
                }
            }

            var image = new BitmapImage();
            image.BeginInit();
            // Position is reset to 0 so the bitmap decodes from the start of the bytes.
            if (this._imageByte != null)
                image.StreamSource = new System.IO.MemoryStream(this._imageByte) { Position = 0 };
            image.EndInit();

            this.FooterImage.Source = image;

        }

        /// <summary>
        /// Finds the narrowest width for the details text that keeps its wrapped height within the
        /// border height minus 30. The search starts at 10 and widens in steps of 5. Because it is
        /// a do-while loop, the first width tried is 15. For example, if BorderW is 130 high, the
        /// loop stops at the first width whose wrapped text is at most 100 high. The returned width
        /// is the text's actual width, which can be less than the limit.
        /// </summary>
        private double MeasureString(string candidate)
        {
            var formattedText = new FormattedText(
                candidate,
                System.Globalization.CultureInfo.CurrentUICulture,
                FlowDirection.LeftToRight,
                new Typeface(this.DetailsText.FontFamily, this.DetailsText.FontStyle, this.DetailsText.FontWeight, this.DetailsText.FontStretch),
                this.DetailsText.FontSize,
                Brushes.Black)
            { MaxTextWidth = 10.0 };

            do
            {
                formattedText.MaxTextWidth += 5;
            } while (formattedText.Height > this.BorderW.Height - 30);

            // width and height are properties of the formatted text
            return formattedText.Width;
        }
    }

    [Models.NotSqlTable]
    public struct CouponPrintObject
    {
        /// <summary>
        /// Every member is settable, and a default instance has null strings and zero points.
        /// </summary>
        public string Count { get; set; }

        public string Details { get; set; }

        public IEnumerable<KeyValuePair<string, string>> Fields { get; set; }

        public string FooterImageURI { get; set; }

        public int VisualId { get; set; }
        public int? CouponVisualId { get; set; }

        public string Number { get; set; }

        public string Title { get; set; }

        public bool IsVisible { get; set; }

        public bool ShowPointDetailsWhenPrinting { get; set; }

        public decimal PreviousPoint { get; set; }

        public decimal UsedPoint { get; set; }

        public decimal RemainingPoint { get; set; }
    }
}
