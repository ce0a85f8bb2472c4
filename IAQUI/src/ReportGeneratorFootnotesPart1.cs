/*
 * Builds the footnotes part of a Word document that holds only the two special footnotes Word uses
 * to draw footnote separator lines, and installs them as the part's root element. It adds no
 * ordinary footnotes.
 */
using System;

using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Wordprocessing;
using DocumentFormat.OpenXml.Packaging;
using System.Linq;

namespace IAQUI
{
    public partial class ReportGenerator
    {     // Generates content of footnotesPart1.
        /// <summary>
        /// Takes the part from the caller and replaces any Footnotes root it already had with the
        /// tree built here, through the assignment at the end.
        /// </summary>
        private void GenerateFootnotesPart1Content(FootnotesPart footnotesPart1)
        {
            // The Ignorable list names the w14 and wp14 prefixes, which readers that don't know
            // them may skip; both prefixes must also be declared below, or the compatibility
            // attribute would refer to undeclared namespaces.
            Footnotes footnotes3 = new Footnotes() { MCAttributes = new MarkupCompatibilityAttributes() { Ignorable = "w14 wp14" } };
            footnotes3.AddNamespaceDeclaration("wpc", "http://schemas.microsoft.com/office/word/2010/wordprocessingCanvas");
            footnotes3.AddNamespaceDeclaration("mc", "http://schemas.openxmlformats.org/markup-compatibility/2006");
            footnotes3.AddNamespaceDeclaration("o", "urn:schemas-microsoft-com:office:office");
            footnotes3.AddNamespaceDeclaration("r", "http://schemas.openxmlformats.org/officeDocument/2006/relationships");
            footnotes3.AddNamespaceDeclaration("m", "http://schemas.openxmlformats.org/officeDocument/2006/math");
            footnotes3.AddNamespaceDeclaration("v", "urn:schemas-microsoft-com:vml");
            footnotes3.AddNamespaceDeclaration("wp14", "http://schemas.microsoft.com/office/word/2010/wordprocessingDrawing");
            footnotes3.AddNamespaceDeclaration("wp", "http://schemas.openxmlformats.org/drawingml/2006/wordprocessingDrawing");
            footnotes3.AddNamespaceDeclaration("w10", "urn:schemas-microsoft-com:office:word");
            footnotes3.AddNamespaceDeclaration("w", "http://schemas.openxmlformats.org/wordprocessingml/2006/main");
            footnotes3.AddNamespaceDeclaration("w14", "http://schemas.microsoft.com/office/word/2010/wordml");
            footnotes3.AddNamespaceDeclaration("wpg", "http://schemas.microsoft.com/office/word/2010/wordprocessingGroup");
            footnotes3.AddNamespaceDeclaration("wpi", "http://schemas.microsoft.com/office/word/2010/wordprocessingInk");
            footnotes3.AddNamespaceDeclaration("wne", "http://schemas.microsoft.com/office/word/2006/wordml");
            footnotes3.AddNamespaceDeclaration("wps", "http://schemas.microsoft.com/office/word/2010/wordprocessingShape");

            // The separator footnote holds the short line drawn between body text and the footnote
            // area; its Id of -1 and the continuation's Id of 0 must stay unique within this part.
            Footnote footnote3 = new Footnote() { Type = FootnoteEndnoteValues.Separator, Id = -1 };

            // Rsid values only mark editing sessions for revision tracking and do not change
            // layout or content.
            Paragraph paragraph6 = new Paragraph() { RsidParagraphAddition = "0054561D", RsidRunAdditionDefault = "0054561D" };

            Run run7 = new Run();
            SeparatorMark separatorMark1 = new SeparatorMark();

            run7.Append(separatorMark1);

            paragraph6.Append(run7);

            footnote3.Append(paragraph6);

            // The continuation separator is drawn when a footnote's text runs over onto the next
            // page.
            Footnote footnote4 = new Footnote() { Type = FootnoteEndnoteValues.ContinuationSeparator, Id = 0 };

            Paragraph paragraph7 = new Paragraph() { RsidParagraphAddition = "0054561D", RsidRunAdditionDefault = "0054561D" };

            Run run8 = new Run();
            ContinuationSeparatorMark continuationSeparatorMark1 = new ContinuationSeparatorMark();

            run8.Append(continuationSeparatorMark1);

            paragraph7.Append(run8);

            footnote4.Append(paragraph7);

            // Append order sets the order in the saved XML, so the separator comes before the
            // continuation separator.
            footnotes3.Append(footnote3);
            footnotes3.Append(footnote4);

            // Assigning the root links the built tree to the part, which replaces the part's
            // previous content.
            footnotesPart1.Footnotes = footnotes3;
        }
    }
}
