/*
 * Writes a Word-readable HTML document to an open FileStream, one fragment at a time through
 * EvlerioUtility.FileAddText. BeginDoc must come first: it writes the Office namespaces, head,
 * document properties, styles and page setup, then opens the body and the WordSection1 div.
 * Titles, boxed titles, tables and empty lines are then appended in call order. EndDoc writes
 * Word's settings block and closes the div, body and html. A table is WriteBeginTable, one
 * WriteTableRow per row, then WriteEndTable. Titles and cell texts go in without HTML escaping, so
 * any markup characters in them become markup.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Resources;
using Evlerio.Event;
using System.CodeDom.Compiler;

namespace Evlerio.Utilities
{
	public partial class WordDocWriter
	{
		public WordDocWriter()
		{
		}

		/// <summary>
		/// Creates one shared object on first use; every writer method is static, so the object
		/// carries no state for them.
		/// </summary>
		public static WordDocWriter Instance
		{
			get
			{
				if (WordDocWriter.s_instance == null)
				{
					WordDocWriter.s_instance = new WordDocWriter();
				}
				return WordDocWriter.s_instance;
			}
		}

		/// <summary>
		/// Leaves the body and the WordSection1 div open; EndDoc closes them, so each BeginDoc
		/// needs a matching EndDoc on the same stream.
		/// </summary>
		public static void BeginDoc(System.IO.FileStream fs, string title)
		{
			EvlerioUtility.FileAddText(fs, "<html \r\nxmlns:v=\"urn:schemas-microsoft-com:vml\"\r\nxmlns:o=\"urn:schemas-microsoft-com:office:office\"\r\nxmlns:w=\"urn:schemas-microsoft-com:office:word\"\r\nxmlns:dt=\"uuid:C2F41010-65B3-11d1-A29F-00AA00C14882\"\r\nxmlns=\"http://www.w3.org/TR/REC-html40\">\r\n");
			EvlerioUtility.FileAddText(fs, "<head>\r\n");
			// The meta tag tells the reader to decode the file as windows-1252.
			EvlerioUtility.FileAddText(fs, "<meta http-equiv=Content-Type content=\"text/html; charset=windows-1252\">\r\n");
			EvlerioUtility.FileAddText(fs, "<meta name=ProgId content=Word.Document>\r\n" + "<meta name=Generator content=\"Microsoft Word 10\">\r\n" + "<meta name=Originator content=\"Microsoft Word 10\">\r\n");
			string text = string.Format("<title>{0}</title>\r\n", title);
			EvlerioUtility.FileAddText(fs, text);
			// The application's official name from the settings becomes the document's last
			// author.
			text = string.Format("<xml>\r\n<o:DocumentProperties>\r\n<o:LastAuthor>{0}</o:LastAuthor>\r\n", EvlerioSystemSettings._applicationOfficalName);
			EvlerioUtility.FileAddText(fs, text);
			// Document properties and Office settings sit in an xml data island inside the head,
			// where Word reads them rather than showing them.
			EvlerioUtility.FileAddText(fs, "<o:Version>10.2625</o:Version>\r\n" + "</o:DocumentProperties>\r\n" + "<o:OfficeDocumentSettings>\r\n" + "<o:DisableFeatures>" + "<o:DisableFeature>" + "DispFormulaAnim" + "</o:DisableFeature>\r\n" + "<o:DisableFeature>" + "DispFormulaOnScreen" + "</o:DisableFeature>\r\n" + "<o:DisableFeature>" + "ConvMailMergeEsc" + "</o:DisableFeature>\r\n" + "</o:DisableFeatures>\r\n" + "</o:OfficeDocumentSettings>\r\n" + "</xml>\r\n");
			// Declares the Malgun Gothic font that each paragraph written by the methods below
			// names first.
			EvlerioUtility.FileAddText(fs, "<style>\r\n<!--\\r\n" + "/* Font Definitions */\r\n" + "@font-face\r\n" + "\t{font-family:\"Malgun Gothic\";\r\n" + "\tpanose-1:2 11 5 3 2 0 0 2 0 4;\r\n" + "\tmso-font-charset:129;\r\n" + "\tmso-generic-font-family:modern;\r\n" + "\tmso-font-pitch:variable;\r\n" + "\tmso-font-signature:1342177283 709720080 22 0 524289 0;}\r\n");
			// Every paragraph written here uses class MsoNormal, so this sets their base font, 10
			// pt size, zero margins and justification.
			EvlerioUtility.FileAddText(fs, "/* Style Definitions */\r\np.MsoNormal, li.MsoNormal, div.MsoNormal\r\n{\r\n" + "font-family:\"Times New Roman\";\r\n" + "font-size:10.0pt;\r\n" + "mso-style-parent:\"\";\r\n" + "margin:0in;\r\nmargin-bottom:.0001pt;\r\n" + "text-align:justify;\r\n}\r\n");
			// Sets a letter page of 8.5 by 11 inches with 1 inch margins and ties the WordSection1
			// div to it, then closes the style block and the head.
			EvlerioUtility.FileAddText(fs, "@page WordSection1\r\n" + "\t{size:8.5in 11.0in;\r\n" + "\tmargin:1.0in 1.0in 1.0in 1.0in;\r\n" + "\tmso-header-margin:.5in;\r\n" + "\tmso-footer-margin:.5in;\r\n" + "\tmso-paper-source:0;}\r\n" + "div.WordSection1\r\n" + "\t{page:WordSection1;}\r\n" + "-->\r\n" + "</style>\r\n" + "</head>\r\n");
			// The body starts with a forced page break before the first content, and the
			// WordSection1 div stays open for that content.
			EvlerioUtility.FileAddText(fs, "<body lang=ENG-US link=blue vlink=purple style='tab-interval:1.0in'>\r\n" + "<div class=WordSection1>\r\n" + "<span lang=EN>\r\n" + "<br clear=all style='page-break-before:always'>\r\n" + "</span>\r\n");
		}

		public static void EndDoc(System.IO.FileStream fs)
		{
			// Word's view and compatibility settings go in a second xml island, inside the still
			// open div, before the closing tags.
			EvlerioUtility.FileAddText(fs, "<xml>\r\n" + "<w:WordDocument>\r\n" + "<w:Zoom>0</w:Zoom>\r\n" + "<w:TrackMoves />\r\n" + "<w:TrackFormatting />\r\n" + "<w:PunctuationKerning/>\r\n" + "<w:DrawingGridHorizontalSpacing>9.35 pt</w:DrawingGridHorizontalSpacing>\r\n" + "<w:DrawingGridVerticalSpacing>9.35 pt</w:DrawingGridVerticalSpacing>\r\n" + "<w:DisplayHorizontalDrawingGridEvery>0</w:DisplayHorizontalDrawingGridEvery>\r\n" + "<w:DisplayVerticalDrawingGridEvery>0</w:DisplayVerticalDrawingGridEvery>\r\n" + "<w:ValidateAgainstSchemas/>\r\n" + "<w:SaveIfXMLInvalid>false</w:SaveIfXMLInvalid>\r\n" + "<w:DoNotOrganizeInFolder/>\r\n" + "<w:DoNotUseEastAsianBreakRules />\r\n" + "<w:DoNotValidateAgainstSchema />\r\n" + "<w:SaveInvalidXMLInPackageFile />\r\n" + "<w:IgnoreMixedContent />\r\n" + "<w:AlwaysShowPlaceholderText />\r\n" + "<w:DoNotDemarcateInvalidXml />\r\n" + "<w:CompatibilityMode>12</w:CompatibilityMode>\r\n" + "<w:BrowserLevel>MicrosoftInternetExplorer4</w:BrowserLevel>\r\n");
			EvlerioUtility.FileAddText(fs, "</w:WordDocument>\r\n" + "</xml>\r\n");
			// Closes the div and body opened by BeginDoc, then the html root.
			EvlerioUtility.FileAddText(fs, "</div>\r\n" + "</body>\r\n" + "</html>\r\n");
		}

		public static void WriteTitle(System.IO.FileStream fs, int size, string title)
		{
			// size is a whole number of points written as size.0pt, so 14 gives font-size:14.0pt;
			// Malgun Gothic is the main font and Calibri is named for ASCII and high-ANSI text.
			string text = string.Format("<p class=MsoNormal style='text-align:justify'><span style='font-family:\"Malgun Gothic\";mso-ascii-font-family:Calibri; mso-hansi-font-family:Calibri;mso-bidi-font-family:\"Times New Roman\";font-size:{0}.0pt'>{1}</span></p>", size, title);
			EvlerioUtility.FileAddText(fs, text);
		}

		/// <summary>
		/// Draws the title in bold inside a one-cell table with no visible border but with Word
		/// alternate borders of the given color on all four sides, followed by an empty paragraph.
		/// </summary>
		public static void WriteBoxedTitle(System.IO.FileStream fs, int size, int numTab, string color, string title)
		{
			string text = "<table class=MsoNormalTable";
			text += " border=0 cellspacing=0 cellpadding=0 style='border-collapse:collapse;mso-padding-alt:";
			text += "0in 5.4pt 0in 5.4pt'>";
			// The same color string fills both the solid border value and the themecolor attribute
			// of each side.
			text += string.Format("<tr><td width=130 valign=top style='width:97.45pt;border:none;mso-border-left-alt:solid {0} .5pt;mso-border-left-themecolor:{0};", color);
			text += string.Format("mso-border-top-alt:solid {0} .5pt;mso-border-top-themecolor:{0};", color);
			text += string.Format("mso-border-bottom-alt:solid {0} .5pt;mso-border-bottom-themecolor:{0};", color);
			text += string.Format("mso-border-right-alt:solid {0} .5pt;mso-border-right-themecolor:{0};", color);
			text += "padding:0in 5.4pt 0in 5.4pt'>";
			text += "<p class=MsoNormal style='margin-right:-9.4pt;text-align:justify'>";
			// Each tab span shifts the title one tab stop; a numTab of zero or less writes none.
			for (int i = 0; i < numTab; i++)
			{
				text += "<span style='mso-tab-count:1'>      </span>";
			}
			text += string.Format("<span style='font-family:\"Malgun Gothic\";mso-ascii-font-family:Calibri;mso-hansi-font-family:Calibri;mso-bidi-font-family:\"Times New Roman\";font-size:{0}.0pt'><b style='mso-bidi-font-weight:normal'>{1}</b>", size, title);
			text += "</span></p>" + "</td>" + "</tr>" + "</table>" + "<p class=MsoNormal></p>";
			EvlerioUtility.FileAddText(fs, text);
		}

		/// <summary>
		/// Writes numColumn col elements of 66.15 pt each; the cells per row come from
		/// WriteTableRow, so the caller has to keep the two counts equal.
		/// </summary>
		public static void WriteBeginTable(System.IO.FileStream fs, int numColumn)
		{
			EvlerioUtility.FileAddText(fs, "<table class=MsoTableGrid");
			EvlerioUtility.FileAddText(fs, " border=1 cellspacing=0 cellpadding=0 style='border-collapse:collapse;border:none;mso-border-alt:solid windowtext .5pt;mso-yfti-tbllook:1184;mso-padding-alt:0in 5.4pt 0in 5.4pt'>");
			for (int i = 0; i < numColumn; i++)
			{
				EvlerioUtility.FileAddText(fs, "<col width=88 style='width:66.15pt'>");
			}
			EvlerioUtility.FileAddText(fs, "<tbody>");
		}

		public static void WriteEndTable(System.IO.FileStream fs)
		{
			EvlerioUtility.FileAddText(fs, "</tbody>\r\n" + "</table>\r\n");
		}

		public static void WriteTableRow(System.IO.FileStream fs, string[] data, int size, bool bold, bool topLine, bool bottomLine, int sidelineThickness, int toplineThickness)
		{
			// Every row is written with both the first-row and last-row flags set.
			EvlerioUtility.FileAddText(fs, "<tr style='mso-yfti-irow:0;mso-yfti-firstrow:yes;mso-yfti-lastrow:yes'>");
			for (int i = 0; i < data.Length; i++)
			{
				string text;
				EvlerioUtility.FileAddText(fs, "<td style='border:none;");
				// The first cell gets the full alternate border plus a left line, and the last
				// cell gets a right line; a one-cell row gets both.
				if (i == 0 && sidelineThickness > 0)
				{
					// The thickness is written as its digits: 5 gives solid windowtext 5pt for the
					// full border and .5pt for the left line.
					text = string.Format("mso-border-alt:solid windowtext {0}pt;mso-border-left-alt:solid windowtext .{0}pt;", sidelineThickness);
					EvlerioUtility.FileAddText(fs, text);
				}
				if (i == data.Length - 1 && sidelineThickness > 0)
				{
					text = string.Format("mso-border-right-alt:solid windowtext .{0}pt;", sidelineThickness);
					EvlerioUtility.FileAddText(fs, text);
				}
				if (topLine)
				{
					// toplineThickness serves both the top and the bottom line and is written
					// after a dot: 5 gives .5pt and 75 gives .75pt.
					text = string.Format("mso-border-top-alt:solid windowtext .{0}pt;", toplineThickness);
					EvlerioUtility.FileAddText(fs, text);
				}
				if (bottomLine)
				{
					text = string.Format("mso-border-bottom-alt:solid windowtext .{0}pt;", toplineThickness);
					EvlerioUtility.FileAddText(fs, text);
				}
				EvlerioUtility.FileAddText(fs, "padding:0in 5.4pt 0in 5.4pt'>" + "<p class=MsoNormal align=left>");
				if (bold)
				{
					// Only the bold case opens a b element around the cell text.
					EvlerioUtility.FileAddText(fs, "<b style='mso-bidi-font-weight:normal'>");
				}
				// Cell text goes in unescaped, at size.0pt as in WriteTitle.
				text = string.Format("<span style='font-family:\"Malgun Gothic\";mso-ascii-font-family:Calibri;mso-hansi-font-family:Calibri;mso-bidi-font-family:\"Times New Roman\";font-size:{0}.0pt'>{1}</span></b></font></span></p></td>", size, data[i]);
				EvlerioUtility.FileAddText(fs, text);
			}
			EvlerioUtility.FileAddText(fs, "</tr>");
		}

		public static void WriteEmptyLine(System.IO.FileStream fs)
		{
			// The non-breaking space keeps the paragraph from being empty, so it shows as a blank
			// line.
			EvlerioUtility.FileAddText(fs, "<p class=MsoNormal><o:p>&nbsp;</o:p></p>");
		}

		private static WordDocWriter s_instance;

		/// <summary>
		/// Column index of a row of the bill-of-materials table (written for the build from its uses),
		/// in the order of the header row (label texts BOMRow1nColumn1..6); BOM_COLUMN_NON is the count.
		/// </summary>
		public enum BOM_COLUMN_NUM
		{
			BOM_COMPONENTID,
			BOM_COMPONENTNAME,
			BOM_DEVICEMODEL,
			BOM_IOLABEL,
			BOM_CABLEID,
			BOM_CABLETYPE,
			BOM_COLUMN_NON
		}
	}
}
