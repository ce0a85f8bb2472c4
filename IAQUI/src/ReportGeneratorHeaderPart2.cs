/*
 * Builds the complete XML tree for one Word header part and sets it as that part's root element.
 * The method creates a Header element and declares the namespace prefixes it may carry. It then
 * builds three paragraphs from the bottom up: each properties element and run is created and
 * filled with Append, and only then attached to its paragraph; the paragraphs are attached to the
 * header at the end. The first paragraph is a right-aligned page counter made of two complex
 * fields, the second holds a bold name and an address line with proofing markers and nested smart
 * tags, and the third holds a contact line. The only output is the Header property of the part
 * passed in.
 */
using System;
using System.Linq;
using System.Text;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Wordprocessing;
using A = DocumentFormat.OpenXml.Drawing;
using DGM = DocumentFormat.OpenXml.Drawing.Diagrams;
using C = DocumentFormat.OpenXml.Drawing.Charts;

namespace IAQUI
{
    public partial class ReportGenerator
    {
        // Generates content of headerPart2.
        private void GenerateHeaderPart2Content(HeaderPart headerPart2)
        {
            // The Ignorable attribute names w14 and wp14 as markup-compatibility prefixes, so a
            // consumer that does not understand those namespaces skips content in them instead of
            // rejecting the part. Every prefix named there must also be declared on this element,
            // which is why both appear among the declarations that follow.
            DocumentFormat.OpenXml.Wordprocessing.Header header4 = new DocumentFormat.OpenXml.Wordprocessing.Header() { MCAttributes = new MarkupCompatibilityAttributes() { Ignorable = "w14 wp14" } };
            // Each AddNamespaceDeclaration call writes an xmlns attribute on the Header root.
            // Several of these prefixes, such as math, ink or VML, are used by no element built in
            // this method; they only make the namespaces available to the serialized part.
            header4.AddNamespaceDeclaration("wpc", "http://schemas.microsoft.com/office/word/2010/wordprocessingCanvas");
            header4.AddNamespaceDeclaration("mc", "http://schemas.openxmlformats.org/markup-compatibility/2006");
            header4.AddNamespaceDeclaration("o", "urn:schemas-microsoft-com:office:office");
            header4.AddNamespaceDeclaration("r", "http://schemas.openxmlformats.org/officeDocument/2006/relationships");
            header4.AddNamespaceDeclaration("m", "http://schemas.openxmlformats.org/officeDocument/2006/math");
            header4.AddNamespaceDeclaration("v", "urn:schemas-microsoft-com:vml");
            header4.AddNamespaceDeclaration("wp14", "http://schemas.microsoft.com/office/word/2010/wordprocessingDrawing");
            header4.AddNamespaceDeclaration("wp", "http://schemas.openxmlformats.org/drawingml/2006/wordprocessingDrawing");
            header4.AddNamespaceDeclaration("w10", "urn:schemas-microsoft-com:office:word");
            header4.AddNamespaceDeclaration("w", "http://schemas.openxmlformats.org/wordprocessingml/2006/main");
            header4.AddNamespaceDeclaration("w14", "http://schemas.microsoft.com/office/word/2010/wordml");
            header4.AddNamespaceDeclaration("wpg", "http://schemas.microsoft.com/office/word/2010/wordprocessingGroup");
            header4.AddNamespaceDeclaration("wpi", "http://schemas.microsoft.com/office/word/2010/wordprocessingInk");
            header4.AddNamespaceDeclaration("wne", "http://schemas.microsoft.com/office/word/2006/wordml");
            header4.AddNamespaceDeclaration("wps", "http://schemas.microsoft.com/office/word/2010/wordprocessingShape");

            // The first paragraph produces the right-aligned page counter. The Rsid attributes are
            // revision-session identifiers used when comparing or merging documents; they have no
            // effect on layout.
            Paragraph paragraph64 = new Paragraph() { RsidParagraphAddition = "000D44DF", RsidRunAdditionDefault = "000D44DF" };

            // Children of ParagraphProperties are appended in the order the WordprocessingML
            // schema requires: style, then indentation, then justification, then paragraph-mark
            // properties. Putting them out of order gives XML that fails schema validation and
            // that Word may refuse to open.
            ParagraphProperties paragraphProperties88 = new ParagraphProperties();
            ParagraphStyleId paragraphStyleId43 = new ParagraphStyleId() { Val = "Header" };
            // Indentation is measured in twentieths of a point, so 142 moves each edge inward by
            // 7.1 pt, roughly 2.5 mm on both sides.
            Indentation indentation16 = new Indentation() { Left = "142", Right = "142" };
            // Right justification ends the line at the right indent, so the counter sits 142 twips
            // inside the right margin.
            Justification justification6 = new Justification() { Val = JustificationValues.Right };
            // ParagraphMarkRunProperties format only the paragraph mark itself and do not flow
            // into the runs, which is why each run below repeats its own font, size and language.
            ParagraphMarkRunProperties paragraphMarkRunProperties6 = new ParagraphMarkRunProperties();
            RunFonts runFonts40 = new RunFonts() { Ascii = "Arial", HighAnsi = "Arial" };
            // FontSize is measured in half-points, so a value of 24 gives 12 pt text.
            DocumentFormat.OpenXml.Wordprocessing.FontSize fontSize27 = new DocumentFormat.OpenXml.Wordprocessing.FontSize() { Val = "24" };
            // The language tag selects the proofing language for the mark; en-GB means British
            // English rules.
            Languages languages40 = new Languages() { Val = "en-GB" };

            paragraphMarkRunProperties6.Append(runFonts40);
            paragraphMarkRunProperties6.Append(fontSize27);
            paragraphMarkRunProperties6.Append(languages40);
            paragraphProperties88.Append(paragraphStyleId43);
            paragraphProperties88.Append(indentation16);
            paragraphProperties88.Append(justification6);
            paragraphProperties88.Append(paragraphMarkRunProperties6);

            // Each run gets its RunProperties appended before its content, because the properties
            // element must be the first child of a run.
            Run run40 = new Run();
            RunProperties runProperties41 = new RunProperties();
            RunFonts runFonts41 = new RunFonts() { Ascii = "Arial", HighAnsi = "Arial" };
            DocumentFormat.OpenXml.Wordprocessing.FontSize fontSize28 = new DocumentFormat.OpenXml.Wordprocessing.FontSize() { Val = "24" };
            Languages languages41 = new Languages() { Val = "en-GB" };

            runProperties41.Append(runFonts41);
            runProperties41.Append(fontSize28);
            runProperties41.Append(languages41);
            // The trailing space in the label needs Preserve, written as xml:space="preserve";
            // without it XML readers may drop the space and the label would run into the number.
            DocumentFormat.OpenXml.Wordprocessing.Text text44 = new DocumentFormat.OpenXml.Wordprocessing.Text() { Space = SpaceProcessingModeValues.Preserve };
            text44.Text = "Page ";

            run40.Append(runProperties41);
            run40.Append(text44);

            // A complex field spans several runs that must stay in this order: Begin, field code,
            // Separate, stored result, End. This run and the four after it form the PAGE field;
            // removing or reordering any of them breaks the field.
            Run run41 = new Run();
            RunProperties runProperties42 = new RunProperties();
            // The PageNumber character style is referenced by id only, so it takes effect only
            // when the document's styles part defines a style with that id.
            RunStyle runStyle19 = new RunStyle() { Val = "PageNumber" };
            RunFonts runFonts42 = new RunFonts() { Ascii = "Arial", HighAnsi = "Arial" };
            DocumentFormat.OpenXml.Wordprocessing.FontSize fontSize29 = new DocumentFormat.OpenXml.Wordprocessing.FontSize() { Val = "24" };

            runProperties42.Append(runStyle19);
            runProperties42.Append(runFonts42);
            runProperties42.Append(fontSize29);
            // The Begin marker carries the same font and size as the label so the evaluated number
            // matches the surrounding text.
            FieldChar fieldChar17 = new FieldChar() { FieldCharType = FieldCharValues.Begin };

            run41.Append(runProperties42);
            run41.Append(fieldChar17);

            Run run42 = new Run();
            RunProperties runProperties43 = new RunProperties();
            RunStyle runStyle20 = new RunStyle() { Val = "PageNumber" };
            RunFonts runFonts43 = new RunFonts() { Ascii = "Arial", HighAnsi = "Arial" };
            DocumentFormat.OpenXml.Wordprocessing.FontSize fontSize30 = new DocumentFormat.OpenXml.Wordprocessing.FontSize() { Val = "24" };

            runProperties43.Append(runStyle20);
            runProperties43.Append(runFonts43);
            runProperties43.Append(fontSize30);
            FieldCode fieldCode16 = new FieldCode() { Space = SpaceProcessingModeValues.Preserve };
            // The field instruction PAGE makes Word insert the number of the page the header is
            // printed on; Preserve keeps the surrounding spaces of the instruction.
            fieldCode16.Text = " PAGE ";

            run42.Append(runProperties43);
            run42.Append(fieldCode16);

            Run run43 = new Run();
            RunProperties runProperties44 = new RunProperties();
            RunStyle runStyle21 = new RunStyle() { Val = "PageNumber" };
            RunFonts runFonts44 = new RunFonts() { Ascii = "Arial", HighAnsi = "Arial" };
            DocumentFormat.OpenXml.Wordprocessing.FontSize fontSize31 = new DocumentFormat.OpenXml.Wordprocessing.FontSize() { Val = "24" };

            runProperties44.Append(runStyle21);
            runProperties44.Append(runFonts44);
            runProperties44.Append(fontSize31);
            // Separate divides the instruction from its result; everything after it up to the
            // matching End is the text that is displayed.
            FieldChar fieldChar18 = new FieldChar() { FieldCharType = FieldCharValues.Separate };

            run43.Append(runProperties44);
            run43.Append(fieldChar18);

            // This run holds the PAGE field's stored result. Word shows it as written until it
            // recalculates the field, which it does for PAGE as pages are laid out, so each page
            // then shows its own number. NoProof keeps the digit out of spelling and grammar
            // checks.
            Run run44 = new Run() { RsidRunAddition = "00E91A97" };
            RunProperties runProperties45 = new RunProperties();
            RunStyle runStyle22 = new RunStyle() { Val = "PageNumber" };
            RunFonts runFonts45 = new RunFonts() { Ascii = "Arial", HighAnsi = "Arial" };
            NoProof noProof3 = new NoProof();
            DocumentFormat.OpenXml.Wordprocessing.FontSize fontSize32 = new DocumentFormat.OpenXml.Wordprocessing.FontSize() { Val = "24" };

            runProperties45.Append(runStyle22);
            runProperties45.Append(runFonts45);
            runProperties45.Append(noProof3);
            runProperties45.Append(fontSize32);
            DocumentFormat.OpenXml.Wordprocessing.Text text45 = new DocumentFormat.OpenXml.Wordprocessing.Text();
            text45.Text = "2";

            run44.Append(runProperties45);
            run44.Append(text45);

            Run run45 = new Run();
            RunProperties runProperties46 = new RunProperties();
            RunStyle runStyle23 = new RunStyle() { Val = "PageNumber" };
            RunFonts runFonts46 = new RunFonts() { Ascii = "Arial", HighAnsi = "Arial" };
            DocumentFormat.OpenXml.Wordprocessing.FontSize fontSize33 = new DocumentFormat.OpenXml.Wordprocessing.FontSize() { Val = "24" };

            runProperties46.Append(runStyle23);
            runProperties46.Append(runFonts46);
            runProperties46.Append(fontSize33);
            // End closes the PAGE field opened by fieldChar17. Begin and End must pair up, because
            // fields can nest and each End is matched to the most recent open Begin.
            FieldChar fieldChar19 = new FieldChar() { FieldCharType = FieldCharValues.End };

            run45.Append(runProperties46);
            run45.Append(fieldChar19);

            Run run46 = new Run();
            RunProperties runProperties47 = new RunProperties();
            RunStyle runStyle24 = new RunStyle() { Val = "PageNumber" };
            RunFonts runFonts47 = new RunFonts() { Ascii = "Arial", HighAnsi = "Arial" };
            DocumentFormat.OpenXml.Wordprocessing.FontSize fontSize34 = new DocumentFormat.OpenXml.Wordprocessing.FontSize() { Val = "24" };

            runProperties47.Append(runStyle24);
            runProperties47.Append(runFonts47);
            runProperties47.Append(fontSize34);
            DocumentFormat.OpenXml.Wordprocessing.Text text46 = new DocumentFormat.OpenXml.Wordprocessing.Text() { Space = SpaceProcessingModeValues.Preserve };
            // The connecting word has spaces on both sides, so Preserve is needed again; once both
            // fields are evaluated the line reads "Page N of M".
            text46.Text = " of ";

            run46.Append(runProperties47);
            run46.Append(text46);

            Run run47 = new Run();
            RunProperties runProperties48 = new RunProperties();
            RunStyle runStyle25 = new RunStyle() { Val = "PageNumber" };
            RunFonts runFonts48 = new RunFonts() { Ascii = "Arial", HighAnsi = "Arial" };
            DocumentFormat.OpenXml.Wordprocessing.FontSize fontSize35 = new DocumentFormat.OpenXml.Wordprocessing.FontSize() { Val = "24" };

            runProperties48.Append(runStyle25);
            runProperties48.Append(runFonts48);
            runProperties48.Append(fontSize35);
            // This run starts a second field with the same five-run pattern, this time for
            // NUMPAGES.
            FieldChar fieldChar20 = new FieldChar() { FieldCharType = FieldCharValues.Begin };

            run47.Append(runProperties48);
            run47.Append(fieldChar20);

            Run run48 = new Run();
            RunProperties runProperties49 = new RunProperties();
            RunStyle runStyle26 = new RunStyle() { Val = "PageNumber" };
            RunFonts runFonts49 = new RunFonts() { Ascii = "Arial", HighAnsi = "Arial" };
            DocumentFormat.OpenXml.Wordprocessing.FontSize fontSize36 = new DocumentFormat.OpenXml.Wordprocessing.FontSize() { Val = "24" };

            runProperties49.Append(runStyle26);
            runProperties49.Append(runFonts49);
            runProperties49.Append(fontSize36);
            // NUMPAGES evaluates to the total page count of the whole document.
            FieldCode fieldCode17 = new FieldCode() { Space = SpaceProcessingModeValues.Preserve };
            fieldCode17.Text = " NUMPAGES ";

            run48.Append(runProperties49);
            run48.Append(fieldCode17);

            Run run49 = new Run();
            RunProperties runProperties50 = new RunProperties();
            RunStyle runStyle27 = new RunStyle() { Val = "PageNumber" };
            RunFonts runFonts50 = new RunFonts() { Ascii = "Arial", HighAnsi = "Arial" };
            DocumentFormat.OpenXml.Wordprocessing.FontSize fontSize37 = new DocumentFormat.OpenXml.Wordprocessing.FontSize() { Val = "24" };

            runProperties50.Append(runStyle27);
            runProperties50.Append(runFonts50);
            runProperties50.Append(fontSize37);
            FieldChar fieldChar21 = new FieldChar() { FieldCharType = FieldCharValues.Separate };

            run49.Append(runProperties50);
            run49.Append(fieldChar21);

            // This run holds the stored result for NUMPAGES. Like the PAGE result, it is shown as
            // written only until Word recalculates the field.
            Run run50 = new Run() { RsidRunAddition = "00A93B12" };
            RunProperties runProperties51 = new RunProperties();
            RunStyle runStyle28 = new RunStyle() { Val = "PageNumber" };
            RunFonts runFonts51 = new RunFonts() { Ascii = "Arial", HighAnsi = "Arial" };
            NoProof noProof4 = new NoProof();
            DocumentFormat.OpenXml.Wordprocessing.FontSize fontSize38 = new DocumentFormat.OpenXml.Wordprocessing.FontSize() { Val = "24" };

            runProperties51.Append(runStyle28);
            runProperties51.Append(runFonts51);
            runProperties51.Append(noProof4);
            runProperties51.Append(fontSize38);
            DocumentFormat.OpenXml.Wordprocessing.Text text47 = new DocumentFormat.OpenXml.Wordprocessing.Text();
            text47.Text = "1";

            run50.Append(runProperties51);
            run50.Append(text47);

            Run run51 = new Run();
            RunProperties runProperties52 = new RunProperties();
            RunStyle runStyle29 = new RunStyle() { Val = "PageNumber" };
            RunFonts runFonts52 = new RunFonts() { Ascii = "Arial", HighAnsi = "Arial" };
            DocumentFormat.OpenXml.Wordprocessing.FontSize fontSize39 = new DocumentFormat.OpenXml.Wordprocessing.FontSize() { Val = "24" };

            runProperties52.Append(runStyle29);
            runProperties52.Append(runFonts52);
            runProperties52.Append(fontSize39);
            FieldChar fieldChar22 = new FieldChar() { FieldCharType = FieldCharValues.End };

            run51.Append(runProperties52);
            run51.Append(fieldChar22);

            // A paragraph's properties element must come before its runs, and the runs follow in
            // reading order. This Append sequence is what fixes the visible order: label, field,
            // connecting word, field.
            paragraph64.Append(paragraphProperties88);
            paragraph64.Append(run40);
            paragraph64.Append(run41);
            paragraph64.Append(run42);
            paragraph64.Append(run43);
            paragraph64.Append(run44);
            paragraph64.Append(run45);
            paragraph64.Append(run46);
            paragraph64.Append(run47);
            paragraph64.Append(run48);
            paragraph64.Append(run49);
            paragraph64.Append(run50);
            paragraph64.Append(run51);

            // The second paragraph holds the name and address line. It uses the same Header style,
            // but positions its text with custom tab stops instead of justification.
            Paragraph paragraph65 = new Paragraph() { RsidParagraphAddition = "000D44DF", RsidRunAdditionDefault = "000D44DF" };

            ParagraphProperties paragraphProperties89 = new ParagraphProperties();
            ParagraphStyleId paragraphStyleId44 = new ParagraphStyleId() { Val = "Header" };

            // Tab stop positions are in twentieths of a point. The Clear entry at 4153 removes any
            // stop at that position that the paragraph would otherwise inherit from its style,
            // leaving the Left and Center stops for the tab characters below to jump to.
            Tabs tabs17 = new Tabs();
            TabStop tabStop27 = new TabStop() { Val = TabStopValues.Clear, Position = 4153 };
            // 2694 twips is 134.7 pt, about 1.87 inches from the start of the line.
            TabStop tabStop28 = new TabStop() { Val = TabStopValues.Left, Position = 2694 };
            // A center stop at 3686 twips, which is 184.3 pt, centers the text after the tab on
            // that position instead of starting it there.
            TabStop tabStop29 = new TabStop() { Val = TabStopValues.Center, Position = 3686 };

            tabs17.Append(tabStop27);
            tabs17.Append(tabStop28);
            tabs17.Append(tabStop29);

            ParagraphMarkRunProperties paragraphMarkRunProperties7 = new ParagraphMarkRunProperties();
            // The mark's font matches the address runs but is not applied to them; each run names
            // its own font.
            RunFonts runFonts53 = new RunFonts() { Ascii = "Arial Rounded MT Bold", HighAnsi = "Arial Rounded MT Bold" };
            Languages languages42 = new Languages() { Val = "en-GB" };

            paragraphMarkRunProperties7.Append(runFonts53);
            paragraphMarkRunProperties7.Append(languages42);
            paragraphProperties89.Append(paragraphStyleId44);
            paragraphProperties89.Append(tabs17);
            paragraphProperties89.Append(paragraphMarkRunProperties7);

            // This run and the next each hold a single tab character. Starting from the line's
            // start, the first tab reaches the left stop at 2694 and the second reaches the center
            // stop at 3686, so everything after them is centered on 3686.
            Run run52 = new Run();
            RunProperties runProperties53 = new RunProperties();
            Languages languages43 = new Languages() { Val = "en-GB" };

            runProperties53.Append(languages43);
            TabChar tabChar2 = new TabChar();

            run52.Append(runProperties53);
            run52.Append(tabChar2);

            Run run53 = new Run();
            RunProperties runProperties54 = new RunProperties();
            RunFonts runFonts54 = new RunFonts() { Ascii = "Arial Black", HighAnsi = "Arial Black" };
            Languages languages44 = new Languages() { Val = "en-GB" };
            runProperties54.Append(runFonts54);
            runProperties54.Append(languages44);
            TabChar tabChar3 = new TabChar();

            run53.Append(runProperties54);
            run53.Append(tabChar3);

            // run63 is declared after run53 and appended right after it, ahead of proofError1.
            // Document order comes only from the Append calls at the end of this paragraph, not
            // from variable names or the order of declaration.
            Run run63 = new Run();
            RunProperties runProperties64 = new RunProperties();
            RunFonts runFonts65 = new RunFonts() { Ascii = "Arial Black", HighAnsi = "Arial Black" };
            // Bold together with Arial Black gives the name its heavy look; run63 and run54 carry
            // identical properties, so both words of the name render alike.
            Bold bold18 = new Bold();
            Languages languages55 = new Languages() { Val = "en-GB" };
            runProperties64.Append(runFonts65);
            runProperties64.Append(bold18);
            runProperties64.Append(languages55);
            DocumentFormat.OpenXml.Wordprocessing.Text text48 = new DocumentFormat.OpenXml.Wordprocessing.Text() { Space = SpaceProcessingModeValues.Preserve };
            // The name is split across two runs, so this trailing space, kept by Preserve, is what
            // separates its two words.
            text48.Text = "EXAMPLE INSTRUMENTS ";

            run63.Append(runProperties64);
            run63.Append(text48);

            // ProofError elements are empty markers that record where a proofing range starts or
            // ends. This GrammarStart pairs with the GrammarEnd in proofError2, bracketing run54,
            // run55 and run56; the markers do not change the text.
            ProofError proofError1 = new ProofError() { Type = ProofingErrorValues.GrammarStart };

            Run run54 = new Run();
            RunProperties runProperties55 = new RunProperties();
            RunFonts runFonts55 = new RunFonts() { Ascii = "Arial Black", HighAnsi = "Arial Black" };
            Bold bold17 = new Bold();
            Languages languages45 = new Languages() { Val = "en-GB" };
            runProperties55.Append(runFonts55);
            runProperties55.Append(bold17);
            runProperties55.Append(languages45);
            DocumentFormat.OpenXml.Wordprocessing.Text text49 = new DocumentFormat.OpenXml.Wordprocessing.Text();
            text49.Text = "LIMITED";

            run54.Append(runProperties55);
            run54.Append(text49);

            Run run55 = new Run();
            RunProperties runProperties56 = new RunProperties();
            RunFonts runFonts56 = new RunFonts() { Ascii = "Arial", HighAnsi = "Arial" };
            Languages languages46 = new Languages() { Val = "en-GB" };
            runProperties56.Append(runFonts56);
            runProperties56.Append(languages46);
            DocumentFormat.OpenXml.Wordprocessing.Text text50 = new DocumentFormat.OpenXml.Wordprocessing.Text() { Space = SpaceProcessingModeValues.Preserve };
            // Two preserved spaces separate the name from the address; without Preserve they could
            // be dropped when the XML is read.
            text50.Text = "  ";

            run55.Append(runProperties56);
            run55.Append(text50);

            Run run56 = new Run();
            RunProperties runProperties57 = new RunProperties();
            RunFonts runFonts57 = new RunFonts() { Ascii = "Arial Rounded MT Bold", HighAnsi = "Arial Rounded MT Bold" };
            Languages languages47 = new Languages() { Val = "en-GB" };
            runProperties57.Append(runFonts57);
            runProperties57.Append(languages47);
            DocumentFormat.OpenXml.Wordprocessing.Text text51 = new DocumentFormat.OpenXml.Wordprocessing.Text();
            text51.Text = "Sample";

            run56.Append(runProperties57);
            run56.Append(text51);

            // GrammarEnd closes the grammar range opened by proofError1.
            ProofError proofError2 = new ProofError() { Type = ProofingErrorValues.GrammarEnd };

            Run run57 = new Run();
            RunProperties runProperties58 = new RunProperties();
            RunFonts runFonts58 = new RunFonts() { Ascii = "Arial Rounded MT Bold", HighAnsi = "Arial Rounded MT Bold" };
            Languages languages48 = new Languages() { Val = "en-GB" };
            runProperties58.Append(runFonts58);
            runProperties58.Append(languages48);
            DocumentFormat.OpenXml.Wordprocessing.Text text52 = new DocumentFormat.OpenXml.Wordprocessing.Text() { Space = SpaceProcessingModeValues.Preserve };
            text52.Text = " Road, ";

            run57.Append(runProperties58);
            run57.Append(text52);

            // SpellStart here and SpellEnd in proofError4 bracket only run58, marking that single
            // word as a spelling range.
            ProofError proofError3 = new ProofError() { Type = ProofingErrorValues.SpellStart };

            Run run58 = new Run();
            RunProperties runProperties59 = new RunProperties();
            RunFonts runFonts59 = new RunFonts() { Ascii = "Arial Rounded MT Bold", HighAnsi = "Arial Rounded MT Bold" };
            Languages languages49 = new Languages() { Val = "en-GB" };
            runProperties59.Append(runFonts59);
            runProperties59.Append(languages49);
            DocumentFormat.OpenXml.Wordprocessing.Text text53 = new DocumentFormat.OpenXml.Wordprocessing.Text();
            text53.Text = "Northfield";

            run58.Append(runProperties59);
            run58.Append(text53);

            ProofError proofError4 = new ProofError() { Type = ProofingErrorValues.SpellEnd };

            Run run59 = new Run();
            RunProperties runProperties60 = new RunProperties();
            RunFonts runFonts60 = new RunFonts() { Ascii = "Arial Rounded MT Bold", HighAnsi = "Arial Rounded MT Bold" };
            Languages languages50 = new Languages() { Val = "en-GB" };
            runProperties60.Append(runFonts60);
            runProperties60.Append(languages50);
            DocumentFormat.OpenXml.Wordprocessing.Text text54 = new DocumentFormat.OpenXml.Wordprocessing.Text() { Space = SpaceProcessingModeValues.Preserve };
            text54.Text = ", ";

            run59.Append(runProperties60);
            run59.Append(text54);

            // The smart tags nest: the outer "place" tag contains the inner "City" tag, which
            // contains run60. The Uri names the namespace the element names belong to.
            SmartTagRun smartTagRun2 = new SmartTagRun() { Uri = "urn:schemas-microsoft-com:office:smarttags", Element = "place" };

            SmartTagRun smartTagRun3 = new SmartTagRun() { Uri = "urn:schemas-microsoft-com:office:smarttags", Element = "City" };

            Run run60 = new Run();
            RunProperties runProperties61 = new RunProperties();
            RunFonts runFonts61 = new RunFonts() { Ascii = "Arial Rounded MT Bold", HighAnsi = "Arial Rounded MT Bold" };
            Languages languages51 = new Languages() { Val = "en-GB" };
            runProperties61.Append(runFonts61);
            runProperties61.Append(languages51);
            DocumentFormat.OpenXml.Wordprocessing.Text text55 = new DocumentFormat.OpenXml.Wordprocessing.Text();
            text55.Text = "Exampleton";

            run60.Append(runProperties61);
            run60.Append(text55);

            // run60 is attached only inside the inner smart tag and never directly to the
            // paragraph. The Open XML SDK lets an element have only one parent and throws if an
            // element that is already in a tree is appended again.
            smartTagRun3.Append(run60);

            // Only the outer tag is appended to the paragraph, which brings the inner tag and
            // run60 along with it.
            smartTagRun2.Append(smartTagRun3);

            Run run61 = new Run();
            RunProperties runProperties62 = new RunProperties();
            RunFonts runFonts62 = new RunFonts() { Ascii = "Arial Rounded MT Bold", HighAnsi = "Arial Rounded MT Bold" };
            Languages languages52 = new Languages() { Val = "en-GB" };
            runProperties62.Append(runFonts62);
            runProperties62.Append(languages52);
            DocumentFormat.OpenXml.Wordprocessing.Text text56 = new DocumentFormat.OpenXml.Wordprocessing.Text() { Space = SpaceProcessingModeValues.Preserve };
            // The leading space, kept by Preserve, separates the last address piece from the
            // smart-tagged word before it.
            text56.Text = " ZZ9 9ZZ";

            run61.Append(runProperties62);
            run61.Append(text56);

            // This Append order sets the paragraph's reading order: two tabs, the bold name, then
            // the address pieces. The proofing markers are placed at the exact points where their
            // ranges start and end, and the smart tag sits between run59 and run61.
            paragraph65.Append(paragraphProperties89);
            paragraph65.Append(run52);
            paragraph65.Append(run53);
            paragraph65.Append(run63);
            paragraph65.Append(proofError1);
            paragraph65.Append(run54);
            paragraph65.Append(run55);
            paragraph65.Append(run56);
            paragraph65.Append(proofError2);
            paragraph65.Append(run57);
            paragraph65.Append(proofError3);
            paragraph65.Append(run58);
            paragraph65.Append(proofError4);
            paragraph65.Append(run59);
            paragraph65.Append(smartTagRun2);
            paragraph65.Append(run61);

            // The third paragraph uses the same style and the same tab setup as the second, and
            // holds a contact line.
            Paragraph paragraph66 = new Paragraph() { RsidParagraphAddition = "000D44DF", RsidRunAdditionDefault = "000D44DF" };

            ParagraphProperties paragraphProperties90 = new ParagraphProperties();
            ParagraphStyleId paragraphStyleId45 = new ParagraphStyleId() { Val = "Header" };

            // tabs18 repeats the stops of tabs17 as new objects instead of reusing tabs17, because
            // appending an element that already has a parent throws.
            Tabs tabs18 = new Tabs();
            TabStop tabStop30 = new TabStop() { Val = TabStopValues.Clear, Position = 4153 };
            TabStop tabStop31 = new TabStop() { Val = TabStopValues.Left, Position = 2694 };
            TabStop tabStop32 = new TabStop() { Val = TabStopValues.Center, Position = 3686 };

            tabs18.Append(tabStop30);
            tabs18.Append(tabStop31);
            tabs18.Append(tabStop32);

            ParagraphMarkRunProperties paragraphMarkRunProperties8 = new ParagraphMarkRunProperties();
            RunFonts runFonts63 = new RunFonts() { Ascii = "Arial Rounded MT Bold", HighAnsi = "Arial Rounded MT Bold" };
            Languages languages53 = new Languages() { Val = "en-GB" };

            paragraphMarkRunProperties8.Append(runFonts63);
            paragraphMarkRunProperties8.Append(languages53);

            paragraphProperties90.Append(paragraphStyleId45);
            paragraphProperties90.Append(tabs18);
            paragraphProperties90.Append(paragraphMarkRunProperties8);

            Run run62 = new Run();
            RunProperties runProperties63 = new RunProperties();
            RunFonts runFonts64 = new RunFonts() { Ascii = "Arial Rounded MT Bold", HighAnsi = "Arial Rounded MT Bold" };
            Languages languages54 = new Languages() { Val = "en-GB" };
            runProperties63.Append(runFonts64);
            runProperties63.Append(languages54);
            // The single tab moves to the left stop at 2694, and the text in the same run starts
            // there; the leading spaces inside the string are kept by Preserve and shift the text
            // further right.
            TabChar tabChar1 = new TabChar();

            // Text resolves to the WordprocessingML Text element, the same type written out in
            // full elsewhere in this method, because the Drawing namespace is imported only under
            // the alias A.
            Text text57 = new Text() { Space = SpaceProcessingModeValues.Preserve };
            text57.Text = "   Telephone: +44 (0) 1632 960000     Facsimile: +44 (0) 1632 960001 ";
            run62.Append(runProperties63);
            // Children of a run render in the order they are appended, so the tab comes before the
            // contact text.
            run62.Append(tabChar1);
            run62.Append(text57);

            paragraph66.Append(paragraphProperties90);
            paragraph66.Append(run62);

            // The paragraphs are appended to the header in display order: page counter, then name
            // and address, then contact line.
            header4.Append(paragraph64);
            header4.Append(paragraph65);
            header4.Append(paragraph66);

            // Assigning Header makes the tree the part's root element, replacing any root it had
            // before; the XML is written into the package when the part or the document is saved.
            headerPart2.Header = header4;
        }
    }
}
