// Stand-in for tests only (not the product's class): a WPF-free EvlerioComponent, so that the
// project's own EvlerioDeviceSignature (007_EvlerioGalteRel/src/EvlerioDeviceSignature.cs, which
// Evlerio.Tests.csproj compiles into this test assembly) can run where WPF does not load. The
// library's EvlerioComponent derives from a WPF Control (EvlerioBaseObject). Of it the signature uses
// only these XML hooks, and they keep the base class's order: LoadXML reads the attributes.
using System.IO;
using System.Xml.XPath;

namespace Evlerio.GalteRel
{
    public class EvlerioComponent
    {
        public virtual void LoadXML(XPathNavigator nav)
        {
            LoadXMLAttribute(nav);
        }

        public virtual void LoadXMLAttribute(XPathNavigator nav)
        {
        }

        public virtual void UpdateXML(FileStream fs, bool fullPreset, bool fullControl)
        {
        }

        public virtual void UpdateXMLAttributes(FileStream fs)
        {
        }
    }
}
