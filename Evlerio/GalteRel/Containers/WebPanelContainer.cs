/*
 * Describes a panel that offers a fixed set of screen sizes, accepts certain drag-and-drop item
 * types and saves itself as XML and as web files. GenerateNeutrinoWebFiles opens an HTML page and
 * a per-page JavaScript object list, writes their fixed heads, and lets the base class write the
 * child controls into the same streams. It then closes both files and advances the shared page
 * counter. UpdateXML wraps the base class XML in this panel's node name, and createChildObject
 * asks the factory for web-panel children.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Linq;
using System.IO;
using System.Net.Sockets;
using System.Windows;
using Evlerio.ObjectID;
using Evlerio.GalteRel;
using Evlerio.Utilities;

namespace Evlerio.GalteRel.Containers
{
    public class WebPanelContainer : PanelContainer
    {
        /// <summary>
        /// Hides the base constant with `new`, so UpdateXML names the element WEB_PANEL instead of
        /// the base node name.
        /// </summary>
        public new const string XML_CONTAINER_NODE = "WEB_PANEL";
        /// <summary>
        /// Prefix of the per-page script name; with pageIndex 2 the file written and the script tag
        /// in the page both use XObjectList_2.js.
        /// </summary>
        public const string OBJECT_LIST_JS_FILE = "XObjectList_";

        const int DEFAULT_PC_PANEL_WIDTH = 1024;
        const int DEFAULT_PC_PANEL_HEIGHT = 768;

        /// <summary>
        /// These three arrays are read in parallel by index, so they must stay the same length and
        /// order; for example index 1 pairs "iPhone (Horizontal)" with width 450 and height 320,
        /// and "Custom Size" pairs with 0 x 0.
        /// </summary>
        private string[] _allowWHString = { "iPhone (Vertical)", "iPhone (Horizontal)", "iPad (Horizontal)",
                "800 x 600", "1024 x 768", "1280 x 1024", "Custom Size"};
        private uint[] _allowedW = { 320, 450, 1024, 800, 1024, 1280, 0 };
        private uint[] _allowedH = { 450, 320, 738, 570, 738, 996, 0 };

        //constructor
        public WebPanelContainer()
        {
            //use base class to init
            _allowedWidthHeightString = _allowWHString;
            // The base class reads its size options from these fields, so they are filled before
            // the defaults below are picked.
            _allowedWidth = _allowedW;
            _allowedHeight = _allowedH;
            //use first allowed option as default value
            if ((_allowedWidth != null) && (_allowedWidth.Count() > 0))
            {
                // The first option becomes the default, so a new panel starts at 320 wide.
                _container_width = _allowedWidth[0];
            }

            if ((_allowedHeight != null) && (_allowedHeight.Count() > 0))
            {
                // Paired with the width above, so the default size is 320 x 450.
                _container_height = _allowedHeight[0];
            }
        }

        //override base initialize virtual function
        public override bool Initialize(EvlerioBaseContainer container, EvlerioUniqueObjectID16bits idChecker,
                                            EvlerioUniqueObjectName nameChecker, EvlerioUniqueObjectID32bits linkChecker)
        {
            //call base function
            if (!base.Initialize(container, idChecker, nameChecker, linkChecker))
            {
                // If the base fails, the drop type lists below are never filled.
                return false;
            }

            //fill supported drop types
            _supportedComponentDropType = new string[]
            {
                "EvlerioControlTouchTreeItem",
                "EvlerioSchematicControlItem"
            };

            // Component drops and device drops are kept in separate lists of item type names.
            _supportedDeviceDropType = new string[]
            {
                "EvlerioControlProjectItem",
                "EvlerioControlNeutrinoItem",
                "EvlerioControlUnoItem",
                "EvlerioControlBlueBridgeItem",
                "EvlerioControlFocuxItem",
                "EvlerioControlCMItem",
                "EvlerioControlDolbyItem",
            };

            return true;
        }

        /// <summary>
        /// Returns false without creating files when the web name is empty. On success, ctlIndex
        /// holds the number of controls the base wrote for this page and pageIndex is raised by
        /// one. The webFS and jsFS arguments are replaced by newly opened files, and confFS is only
        /// passed on to the base.
        /// </summary>
        public override bool GenerateNeutrinoWebFiles(FileStream confFS, FileStream webFS, FileStream jsFS, ref Hashtable ctlHash, ref int pageIndex, ref int ctlIndex)
        {
            string tmpFile = EvlerioUtility.ToWebString(_name);
            if(tmpFile == null || tmpFile == "")
            {
                EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, "WebPanelContainer->GenerateNeutrinoWebFiles: Web page name is null or empty string. Web Panel NOT saved!");
                return false;
            }

            try
            {
                // Resets the count for this page; the base raises it while writing controls, and
                // the check near the end reads it.
                ctlIndex = 0;

                // The directory string is joined to the file name with no separator added.
                string webIndexFileName = EvlerioSystemSettings._user_system_directory + tmpFile + ".html";
                string xObjListFileName = String.Format("{0}{1}{2}.js",
                    EvlerioSystemSettings._user_system_directory, OBJECT_LIST_JS_FILE, pageIndex);

                // Output from an earlier save of the same page name or index is removed before the
                // new files are created.
                if (File.Exists(webIndexFileName))
                {
                    File.Delete(webIndexFileName);
                }

                if (File.Exists(xObjListFileName))
                {
                    File.Delete(xObjListFileName);
                }

                String controlTitle = String.Format("<title>{0} Web Control - {1}</title>\n",
                    EvlerioSystemSettings._oem_name, _name);

                // From here on the two locals refer to the new files, not to the streams the
                // caller passed in.
                webFS = File.Open(webIndexFileName, FileMode.Create);
                jsFS = File.Open(xObjListFileName, FileMode.Create);

                EvlerioUtility.FileAddText(webFS, "<!DOCTYPE html>\n<html lang=\"en\">\n");
  
                EvlerioUtility.FileAddText(webFS, "<head>\n" + "<meta charset=\"utf-8\" name=\"viewport\" content=\"width=device-width; initial-scale=1.0; maximum-scale=1.0;\">\n");
                EvlerioUtility.FileAddText(webFS, controlTitle);
                EvlerioUtility.FileAddText(webFS, "<link rel=\"stylesheet\" href=\"styles/XHome.css\" type=\"text/css\" />\n");
               
                //item
                EvlerioUtility.FileAddText(webFS, "<link rel=\"stylesheet\" href=\"styles/XSlider.css\" type=\"text/css\" />\n");
                EvlerioUtility.FileAddText(webFS, "<link rel=\"stylesheet\" href=\"styles/XLabel.css\" type=\"text/css\" />\n");
                EvlerioUtility.FileAddText(webFS, "<link rel=\"stylesheet\" href=\"styles/XButton.css\" type=\"text/css\" />\n");
                EvlerioUtility.FileAddText(webFS, "<link rel=\"stylesheet\" href=\"styles/XMeter.css\" type=\"text/css\" />\n");
                EvlerioUtility.FileAddText(webFS, "<link rel=\"stylesheet\" href=\"styles/XImage.css\" type=\"text/css\" />\n");
                EvlerioUtility.FileAddText(webFS, "<link rel=\"stylesheet\" href=\"styles/XOption.css\" type=\"text/css\" />\n");
                EvlerioUtility.FileAddText(webFS, "<link rel=\"stylesheet\" href=\"styles/XTextDial.css\" type=\"text/css\" />\n");
                EvlerioUtility.FileAddText(webFS, "<link rel=\"stylesheet\" href=\"styles/XPresetButton.css\" type=\"text/css\" />\n");
                EvlerioUtility.FileAddText(webFS, "<link rel=\"stylesheet\" href=\"styles/XRectangle.css\" type=\"text/css\" />\n");
                EvlerioUtility.FileAddText(webFS, "<link rel=\"stylesheet\" href=\"styles/XLed.css\" type=\"text/css\" />\n");

                EvlerioUtility.FileAddText(webFS, "<script src=\"javascript/XBaseCore.js\"> </script>\n");
                // Links the page to the object list script written through jsFS, so each page
                // loads only its own list.
                string jsIncludePageIndexFile = String.Format("<script src=\"javascript/{0}{1}.js\"> </script>\n",
                    OBJECT_LIST_JS_FILE, pageIndex);
                EvlerioUtility.FileAddText(webFS, jsIncludePageIndexFile);
               
                //item
                EvlerioUtility.FileAddText(webFS, "<script src=\"javascript/XSlider.js\"> </script>\n");
                EvlerioUtility.FileAddText(webFS, "<script src=\"javascript/XLabel.js\"> </script>\n");
                EvlerioUtility.FileAddText(webFS, "<script src=\"javascript/XButton.js\"> </script>\n");
                EvlerioUtility.FileAddText(webFS, "<script src=\"javascript/XMeter.js\"> </script>\n");
                EvlerioUtility.FileAddText(webFS, "<script src=\"javascript/XImage.js\"> </script>\n");
                EvlerioUtility.FileAddText(webFS, "<script src=\"javascript/XOption.js\"> </script>\n");
                EvlerioUtility.FileAddText(webFS, "<script src=\"javascript/XTextDial.js\"> </script>\n");
                EvlerioUtility.FileAddText(webFS, "<script src=\"javascript/XPresetButton.js\"> </script>\n");
                EvlerioUtility.FileAddText(webFS, "<script src=\"javascript/XRectangle.js\"> </script>\n");
                EvlerioUtility.FileAddText(webFS, "<script src=\"javascript/XLed.js\"> </script>\n");

                EvlerioUtility.FileAddText(webFS, "</head>\n");

                // XscreenInit is the function this method writes into the object list script.
                EvlerioUtility.FileAddText(webFS, "<body bgcolor=\"black\" onload=\"XscreenInit()\">\n");

                String pageTitle = String.Format("<div class=\"XPageHeader\">\nPage - {0}\n</div>\n", _name);
                EvlerioUtility.FileAddText(webFS, pageTitle);

                //add a Home button to each page
                EvlerioUtility.FileAddText(webFS, "<input class=\"XHomeButton\" type=\"button\" value=\"Home\" onClick=\"window.location='index.html'\">\n");

                EvlerioUtility.FileAddText(webFS, "<div>\n");

                //build page Index
                pageTitle = String.Format("var G_pageIndex = {0};\n", pageIndex);
                EvlerioUtility.FileAddText(jsFS, pageTitle);

                //build object list
                string tmp = String.Format("var G_objectList = new Array({0});\n", _componentList.Count);
                // The array is sized by the number of child components, before the base fills its
                // entries.
                EvlerioUtility.FileAddText(jsFS, tmp);

                // Opens the body of XscreenInit; the base call writes its statements inside it,
                // and the line after that call closes it.
                EvlerioUtility.FileAddText(jsFS, "function XscreenInit()\n{\n");

                // On failure both files are closed and pageIndex is left unchanged, so the next
                // page reuses this index.
                if (!base.GenerateNeutrinoWebFiles(confFS, webFS, jsFS, ref ctlHash, ref pageIndex, ref ctlIndex))
                {
                    if (webFS != null)
                    {
                        webFS.Close();
                    }

                    if (jsFS != null)
                    {
                        jsFS.Close();
                    }

                    return false;
                }

                EvlerioUtility.FileAddText(jsFS, "XobjectListInit();\n}\n");

                // A count of zero means the base wrote no controls, so the page shows a
                // placeholder message naming the application.
                if (ctlIndex <= 0)
                {
                    EvlerioUtility.FileAddText(webFS, "<div class=\"XMessage\">\n<p>No control object defined!</p></div>\n");

                    pageTitle = String.Format("<div class=\"XMessage\">\n<p>Please use \"{0}\" to setup web control page</p></div>\n", EvlerioSystemSettings._applicationOfficalName);
                    EvlerioUtility.FileAddText(webFS, pageTitle);
                }
                EvlerioUtility.FileAddText(webFS, "</div>\n</body>\n");

                EvlerioUtility.FileAddText(webFS, "</html>\n");

                // For example a call with pageIndex 0 writes XObjectList_0.js and leaves pageIndex
                // at 1 for the next panel.
                pageIndex = pageIndex + 1;
            }
            catch (Exception e)
            {
                string msg;
                if (e != null)
                {
                    msg = e.Message;
                }
                else
                {
                    msg = "Null Exception e";
                }

                EvlerioLogger.Log(EvlerioLogger.LOG_ERROR, String.Format("WebPanelContainer->GenerateNeutrinoWebFiles: Save Error {0}", msg));

                // If the exception came before File.Open succeeded, these variables still hold the
                // streams the caller passed in.
                if (webFS != null)
                {
                    webFS.Close();
                }

                if (jsFS != null)
                {
                    jsFS.Close();
                }

                return false;
            }

            // Both files are closed only on this success path or in the failure branches above.
            webFS.Close();
            jsFS.Close();

            return true;
        }

        public override void UpdateXML(FileStream fs, bool fullPreset, bool fullControl)
        {
            // The start tag is written without a closing '>', so the base output that follows
            // continues it.
            string writingTxt = String.Format("<{0}", XML_CONTAINER_NODE);
            EvlerioUtility.FileAddText(fs, writingTxt);

            //generate detail XML contents
            base.UpdateXML(fs, fullPreset, fullControl);

            // Closes the element that was opened above, after all base content.
            writingTxt = String.Format("</{0}>\n", XML_CONTAINER_NODE);
            EvlerioUtility.FileAddText(fs, writingTxt);
        }

        protected override EvlerioBaseObject createChildObject()
        {
            // Children are created in the owning project container as web panel object types.
            return ComponentFactory.CreateComponent(this._projectContainer, EvlerioObjectType.OBJECT_CONTAINER_PANEL_WEB);
        }
    }
}
