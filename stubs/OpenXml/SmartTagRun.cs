// Stand-in for the Open XML SDK's SmartTagRun (<w:smartTag>), which the served DocumentFormat.OpenXml
// versions no longer hold; ReportGeneratorHeaderPart2.cs builds one. Compiled into IAQUI.
namespace DocumentFormat.OpenXml.Wordprocessing
{
    public class SmartTagRun : OpenXmlUnknownElement
    {
        const string W = "http://schemas.openxmlformats.org/wordprocessingml/2006/main";

        public SmartTagRun() : base("w", "smartTag", W)
        {
        }

        public string Uri { set { SetAttribute(new OpenXmlAttribute("w", "uri", W, value)); } }

        public string Element { set { SetAttribute(new OpenXmlAttribute("w", "element", W, value)); } }
    }
}
