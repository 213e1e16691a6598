// Stand-in for iText 7 (the watermark parts: iText.Kernel.Pdf.Canvas, .Extgstate, iText.Kernel.Colors, .Geom, .Font,
// iText.IO.Font, iText.Layout), drawing with PdfSharpCore 1.3.67's XGraphics. Written from the project's caller
// (src/ViewController.Outlets.cs WaterMarkPdf); only the members it uses.
using System;
using System.Collections.Generic;
using PdfSharpCore.Drawing;
using PdfSharpCore.Fonts;

namespace iText.Kernel.Colors
{
    public class Color
    {
        internal readonly byte R, G, B;
        internal Color(byte r, byte g, byte b) { R = r; G = g; B = b; }
    }

    public static class ColorConstants
    {
        public static readonly Color RED = new Color(255, 0, 0);
    }
}

namespace iText.Kernel.Geom
{
    public class Rectangle
    {
        internal readonly float X, Y, Width, Height;
        internal Rectangle(float x, float y, float width, float height) { X = x; Y = y; Width = width; Height = height; }
    }

    public class PageSize : Rectangle
    {
        internal PageSize(float width, float height) : base(0, 0, width, height) { }
    }
}

namespace iText.IO.Font.Constants
{
    public static class StandardFonts
    {
        public const string HELVETICA = "Helvetica";
    }
}

namespace iText.IO.Font
{
    /// <summary>A font, named by the family PdfSharpCore's font resolver finds it under.</summary>
    public class FontProgram
    {
        internal readonly string Family;
        internal FontProgram(string family) { Family = family; }
    }

    public static class FontProgramFactory
    {
        // Helvetica is not shipped on Linux. Liberation Sans (fonts-liberation2) has its metrics; DejaVu Sans
        // (fonts-dejavu-core) is the fallback. Each is named with the file PdfSharpCore's resolver must pick for it,
        // because that resolver answers an unknown family with whatever font file it found first.
        static readonly string[,] HelveticaSubstitutes =
        {
            { "Liberation Sans", "LiberationSans-Regular.ttf" },
            { "DejaVu Sans", "DejaVuSans.ttf" },
        };

        /// <summary>Only the standard font Helvetica is known.</summary>
        public static FontProgram CreateFont(string fontProgram)
        {
            if (!string.Equals(fontProgram, Constants.StandardFonts.HELVETICA, StringComparison.OrdinalIgnoreCase))
                throw new NotSupportedException("font '" + fontProgram + "': only Helvetica is known to this stand-in");
            IFontResolver resolver = GlobalFontSettings.FontResolver;
            for (int i = 0; i < HelveticaSubstitutes.GetLength(0); i++)
            {
                FontResolverInfo info = resolver?.ResolveTypeface(HelveticaSubstitutes[i, 0], false, false);
                string face = info?.FaceName;
                if (face != null && (face.Equals(HelveticaSubstitutes[i, 1], StringComparison.OrdinalIgnoreCase)
                        || face.EndsWith("/" + HelveticaSubstitutes[i, 1], StringComparison.OrdinalIgnoreCase)))
                    return new FontProgram(HelveticaSubstitutes[i, 0]);
            }
            throw new InvalidOperationException("no font for Helvetica: install fonts-liberation2 or fonts-dejavu-core");
        }
    }
}

namespace iText.Kernel.Font
{
    public class PdfFont
    {
        internal readonly IO.Font.FontProgram Program;
        internal PdfFont(IO.Font.FontProgram program) { Program = program; }
    }

    public static class PdfFontFactory
    {
        public static PdfFont CreateFont(IO.Font.FontProgram fontProgram)
        {
            return new PdfFont(fontProgram ?? throw new ArgumentNullException(nameof(fontProgram)));
        }
    }
}

namespace iText.Kernel.Pdf.Extgstate
{
    public class PdfExtGState
    {
        internal float? FillOpacity;
        public PdfExtGState SetFillOpacity(float fillingAlpha) { FillOpacity = fillingAlpha; return this; }
    }
}

namespace iText.Kernel.Pdf.Canvas
{
    /// <summary>Keeps the fill colour and fill opacity that text shown through a Layout.Canvas is drawn with.</summary>
    public class PdfCanvas
    {
        internal readonly PdfPage Page;
        internal Colors.Color Fill = new Colors.Color(0, 0, 0);
        internal float FillOpacity = 1f;
        readonly Stack<(Colors.Color, float)> saved = new Stack<(Colors.Color, float)>();

        public PdfCanvas(PdfPage page) { Page = page ?? throw new ArgumentNullException(nameof(page)); }

        /// <summary>A canvas on a detached content stream: it keeps state, but nothing can be drawn through it.</summary>
        public PdfCanvas(PdfStream contentStream, PdfResources resources, PdfDocument document) { }

        public PdfCanvas SetFillColor(Colors.Color color) { Fill = color ?? throw new ArgumentNullException(nameof(color)); return this; }

        public PdfCanvas SaveState() { saved.Push((Fill, FillOpacity)); return this; }

        public PdfCanvas RestoreState()
        {
            if (saved.Count == 0) throw new InvalidOperationException("RestoreState without SaveState");
            (Fill, FillOpacity) = saved.Pop();
            return this;
        }

        public PdfCanvas SetExtGState(Extgstate.PdfExtGState extGState)
        {
            if (extGState?.FillOpacity is float a) FillOpacity = Math.Clamp(a, 0f, 1f);
            return this;
        }
    }
}

namespace iText.Layout.Properties
{
    public enum TextAlignment { CENTER }
    public enum VerticalAlignment { TOP }
}

namespace iText.Layout.Element
{
    public class Paragraph
    {
        internal readonly string Text;
        internal Kernel.Font.PdfFont Font;
        internal float FontSize = 12f;

        public Paragraph(string text) { Text = text ?? ""; }
        public Paragraph SetFont(Kernel.Font.PdfFont font) { Font = font; return this; }
        public Paragraph SetFontSize(float fontSize) { FontSize = fontSize; return this; }
    }
}

namespace iText.Layout
{
    /// <summary>Layout over a whole document: the caller only makes one, so it has no effect here.</summary>
    public class Document
    {
        public Document(Kernel.Pdf.PdfDocument pdfDoc) { }
    }

    /// <summary>Shows text on the page of its PdfCanvas, in that canvas's fill colour and opacity.</summary>
    public class Canvas
    {
        readonly Kernel.Pdf.Canvas.PdfCanvas pdfCanvas;

        public Canvas(Kernel.Pdf.Canvas.PdfCanvas pdfCanvas, Kernel.Pdf.PdfDocument pdfDocument, Kernel.Geom.Rectangle rootArea)
        {
            this.pdfCanvas = pdfCanvas ?? throw new ArgumentNullException(nameof(pdfCanvas));
        }

        /// <summary>Draws the paragraph's single line with its top at y points above the page's bottom edge, centred
        /// on x, turned by angle radians (anticlockwise) about that point. The text goes on the canvas's own page;
        /// pageNumber is not used to pick one.</summary>
        public Canvas ShowTextAligned(Element.Paragraph p, float x, float y, int pageNumber,
            Properties.TextAlignment textAlign, Properties.VerticalAlignment vertAlign, float radAngle)
        {
            if (p == null) throw new ArgumentNullException(nameof(p));
            if (pdfCanvas.Page == null) throw new InvalidOperationException("this canvas is not on a page");
            Kernel.Font.PdfFont font = p.Font ?? Kernel.Font.PdfFontFactory.CreateFont(
                IO.Font.FontProgramFactory.CreateFont(IO.Font.Constants.StandardFonts.HELVETICA));
            PdfSharpCore.Pdf.PdfPage page = pdfCanvas.Page.Page;
            Kernel.Colors.Color c = pdfCanvas.Fill;
            XColor colour = XColor.FromArgb(c.R, c.G, c.B);
            colour.A = pdfCanvas.FillOpacity;
            XSolidBrush brush = new XSolidBrush(colour);
            using (XGraphics gfx = XGraphics.FromPdfPage(page, XGraphicsPdfPageOptions.Append))
            {
                // XGraphics measures from the top edge, PDF from the bottom edge.
                XPoint anchor = new XPoint(x, page.Height.Point - y);
                if (radAngle != 0) gfx.RotateAtTransform(-radAngle * 180 / Math.PI, anchor);
                gfx.DrawString(p.Text, new XFont(font.Program.Family, p.FontSize), brush, anchor, XStringFormats.TopCenter);
            }
            return this;
        }
    }
}
