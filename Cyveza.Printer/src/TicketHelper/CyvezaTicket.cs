/*
 * Wraps a Windows print queue's print ticket as editable Print Schema XML so label settings can be
 * read and changed: speed, density, paper type, orientation, media size and resolution. The
 * constructor finds the queue for a connected printer, loads its user or default ticket and the
 * capabilities for that ticket, then applies the requested settings. Each setting accessor finds
 * the first Option under a Feature in the ticket XML and renames it through a pair of enum-to-name
 * switches. It then calls UpdatePrintTicket, which rebuilds the PrintTicket from the XML and
 * commits it to the queue. Capabilities are read once and used only to test or pick options.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Printing;
using System.Xml;
using Cyveza.Printer.Enum;
using USB;
using System.Windows;
using System.Windows.Controls;
using System.IO;

namespace Cyveza.Printer.TicketHelper
{
    /// <summary>
    /// Holds the ticket XML and capabilities XML for one printer. The internal accessors for
    /// density, media type, roll, orientation and speed read the XML documents without null checks,
    /// so they need a completed Init.
    /// </summary>
    public class CyvezaTicket
    {

        /// <summary>
        /// Working copy of the ticket. Accessors edit Option name attributes here in place, and
        /// UpdatePrintTicket turns it back into _ticket.
        /// </summary>
        private XmlDocument _printTicketXml;
        private XmlNamespaceManager _printTicketNs;

        /// <summary>
        /// Loaded once in Init against the starting ticket and not reloaded after edits. It is used
        /// to test roll support and to list resolutions.
        /// </summary>
        private XmlDocument _printCapabilitiesXml;
        private XmlNamespaceManager _printCapabilitiesNs;

        /// <summary>
        /// Kept so Commit can look up the queue again with the same substring match Init used.
        /// </summary>
        private string _printerName;
        private PrintTicket _ticket;

        /// <summary>
        /// Latest ticket built from the edited XML. It is not replaced by the validated ticket that
        /// Commit stores on the queue.
        /// </summary>
        public PrintTicket Ticket { get { return _ticket; } }

       
        /// <summary>
        /// A null or empty name skips setup. Any exception from Init is caught and not rethrown, so
        /// the object still constructs, keeping whatever fields were set before the failure.
        /// </summary>
        public CyvezaTicket(string printerName, PageOrientation pageOrientation, int printSpeed, int printDensity, PaperType paperType)
        {
            try
            {
                if (!string.IsNullOrEmpty(printerName))
                {
                    Init(printerName, pageOrientation, printSpeed, printDensity, paperType);
                }
            }
            catch (Exception ex)
            {
            }
        }

        private void Init(string printerName, PageOrientation pageOrientation, int printSpeed, int printDensity, PaperType paperType)
        {
            _printerName = printerName;
            PrintQueue printQueue = GetPrintQueue(printerName);
            // When no queue matches, only the name is stored and the ticket, the XML documents and
            // the namespace managers stay null.
            if (printQueue != null)
            {
                // Edits start from the per-user ticket when the queue has one, else from the queue
                // default.
                _ticket = printQueue.UserPrintTicket ?? printQueue.DefaultPrintTicket;

                _printTicketXml = new XmlDocument();
                _printTicketXml.Load(_ticket.GetXmlStream());

                // XPath queries bind the psf and psk prefixes to the Print Schema framework and
                // keywords namespaces. The vendor prefix ns0000 appears only inside quoted
                // attribute values, so it needs no mapping.
                _printTicketNs = new XmlNamespaceManager(_printTicketXml.NameTable);
                _printTicketNs.AddNamespace("psf", "http://schemas.microsoft.com/windows/2003/08/printing/printschemaframework");
                _printTicketNs.AddNamespace("psk", "http://schemas.microsoft.com/windows/2003/08/printing/printschemakeywords");

                _printCapabilitiesXml = new XmlDocument();
                _printCapabilitiesXml.Load(printQueue.GetPrintCapabilitiesAsXml(_ticket));

                _printCapabilitiesNs = new XmlNamespaceManager(_printCapabilitiesXml.NameTable);
                _printCapabilitiesNs.AddNamespace("psf", "http://schemas.microsoft.com/windows/2003/08/printing/printschemaframework");
                _printCapabilitiesNs.AddNamespace("psk", "http://schemas.microsoft.com/windows/2003/08/printing/printschemakeywords");

                // Zero means keep the queue's current value. Other numbers are clamped by SetSpeed
                // or SetPrintDensity, so speed 9 becomes Option5 and density 20 becomes Option15.
                if (printSpeed != 0)
                {
                    PrintSpeed = SetSpeed(printSpeed);
                }
                if (printDensity != 0)
                {
                    PrintDensity = SetPrintDensity(printDensity);
                }
                // Each assignment that finds its Feature commits on its own, and SetMaxResolution
                // commits when it finds any resolution, so one constructor call can commit up to
                // five times. Paper type is applied last.
                Orientation = pageOrientation;

                SetMaxResolution();
                PaperType = paperType;
            }
        }

        /// <summary>
        /// Matches connected printers to local queues. It takes the first device whose Name
        /// contains printerName, a case-sensitive substring test. A queue matches that device when
        /// its driver name equals the device DriverName and IsAutoUSBPort is set, or when its port
        /// name equals the device UsbPort. A device with no matching queue moves the search to the
        /// next device, and null means nothing matched. Commit calls this again each time.
        /// </summary>
        public PrintQueue GetPrintQueue(string printerName)
        {
            //-判断当前连接的打印机
            IPrinterDeviceInfo printerDeviceInfo = new IPrinterDeviceInfo();
            var printerlist = printerDeviceInfo.GetConnectedPrinters();
            foreach (var info in printerlist)
            {
                if (info.Name.Contains(printerName))
                {
                    LocalPrintServer ps = new LocalPrintServer();
                    PrintQueueCollection pqc = ps.GetPrintQueues(new[] { EnumeratedPrintQueueTypes.Local });

                    if (pqc == null)
                        return null;

                    var printQueueItem = pqc.FirstOrDefault(x => (info.IsAutoUSBPort && info.DriverName == x.QueueDriver.Name) ||
                        info.UsbPort == x.QueuePort.Name);
                    if (printQueueItem != null)
                    {
                        return printQueueItem;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Maps a 1-based level to PrintDensity. 1 through 15 pick Option1 to Option15, and
        /// anything else, including negatives and 16 or more, gives Option15. Example: 7 gives
        /// Option7, which is written to the ticket as ns0000:Option7.
        /// </summary>
        private PrintDensity SetPrintDensity(int value)
        {
            PrintDensity printDensity = PrintDensity.Option15;
            switch (value)
            {
                case 1:
                    printDensity = PrintDensity.Option1;
                    break;
                case 2:
                    printDensity = PrintDensity.Option2;
                    break;
                case 3:
                    printDensity = PrintDensity.Option3;
                    break;
                case 4:
                    printDensity = PrintDensity.Option4;
                    break;
                case 5:
                    printDensity = PrintDensity.Option5;
                    break;
                case 6:
                    printDensity = PrintDensity.Option6;
                    break;
                case 7:
                    printDensity = PrintDensity.Option7;
                    break;
                case 8:
                    printDensity = PrintDensity.Option8;
                    break;
                case 9:
                    printDensity = PrintDensity.Option9;
                    break;
                case 10:
                    printDensity = PrintDensity.Option10;
                    break;
                case 11:
                    printDensity = PrintDensity.Option11;
                    break;
                case 12:
                    printDensity = PrintDensity.Option12;
                    break;
                case 13:
                    printDensity = PrintDensity.Option13;
                    break;
                case 14:
                    printDensity = PrintDensity.Option14;
                    break;
                case 15:
                    printDensity = PrintDensity.Option15;
                    break;
                default:
                    printDensity = PrintDensity.Option15;
                    break;
                    

            }
            return printDensity;
        }

        /// <summary>
        /// Reads or writes the first Option of the ns0000:DocumentOEMPrintDensity feature. A ticket
        /// without that feature reads as Option15, and a set on it changes nothing and commits
        /// nothing.
        /// </summary>
        internal PrintDensity PrintDensity
        {
            get
            {
                PrintDensity printDensity = PrintDensity.Option15;
                XmlNode densityNode = _printTicketXml.SelectSingleNode("psf:PrintTicket/psf:Feature[@name='ns0000:DocumentOEMPrintDensity']/psf:Option", _printTicketNs);
                if (densityNode != null)
                {
                    printDensity = XmlOptionToPrintDensity(densityNode.Attributes["name"].Value);
                }
                return printDensity;
            }
            set
            {
                XmlNode densityNode = _printTicketXml.SelectSingleNode("psf:PrintTicket/psf:Feature[@name='ns0000:DocumentOEMPrintDensity']/psf:Option", _printTicketNs);
                if (densityNode != null)
                {
                    densityNode.Attributes["name"].Value = PrintDensityToXmlOption(value);
                    UpdatePrintTicket();
                }
            }
        }

        /// <summary>
        /// Must stay the exact inverse of XmlOptionToPrintDensity, so that a written value reads
        /// back as itself.
        /// </summary>
        private string PrintDensityToXmlOption(PrintDensity value)
        {
            switch (value)
            {
                case PrintDensity.Option1:
                    return "ns0000:Option1";
                case PrintDensity.Option2:
                    return "ns0000:Option2";
                case PrintDensity.Option3:
                    return "ns0000:Option3";
                case PrintDensity.Option4:
                    return "ns0000:Option4";
                case PrintDensity.Option5:
                    return "ns0000:Option5";
                case PrintDensity.Option6:
                    return "ns0000:Option6";
                case PrintDensity.Option7:
                    return "ns0000:Option7";
                case PrintDensity.Option8:
                    return "ns0000:Option8";
                case PrintDensity.Option9:
                    return "ns0000:Option9";
                case PrintDensity.Option10:
                    return "ns0000:Option10";
                case PrintDensity.Option11:
                    return "ns0000:Option11";
                case PrintDensity.Option12:
                    return "ns0000:Option12";
                case PrintDensity.Option13:
                    return "ns0000:Option13";
                case PrintDensity.Option14:
                    return "ns0000:Option14";
                case PrintDensity.Option15:
                    return "ns0000:Option15";
                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// Any name not in the switch falls back to Option15, the same default that SetPrintDensity
        /// uses.
        /// </summary>
        private PrintDensity XmlOptionToPrintDensity(string value)
        {
            PrintDensity printDensity = PrintDensity.Option15;
            switch (value)
            {
                case "ns0000:Option1":
                    printDensity = PrintDensity.Option1;
                    break;
                case "ns0000:Option2":
                    printDensity = PrintDensity.Option2;
                    break;
                case "ns0000:Option3":
                    printDensity = PrintDensity.Option3;
                    break;
                case "ns0000:Option4":
                    printDensity = PrintDensity.Option4;
                    break;
                case "ns0000:Option5":
                    printDensity = PrintDensity.Option5;
                    break;
                case "ns0000:Option6":
                    printDensity = PrintDensity.Option6;
                    break;
                case "ns0000:Option7":
                    printDensity = PrintDensity.Option7;
                    break;
                case "ns0000:Option8":
                    printDensity = PrintDensity.Option8;
                    break;
                case "ns0000:Option9":
                    printDensity = PrintDensity.Option9;
                    break;
                case "ns0000:Option10":
                    printDensity = PrintDensity.Option10;
                    break;
                case "ns0000:Option11":
                    printDensity = PrintDensity.Option11;
                    break;
                case "ns0000:Option12":
                    printDensity = PrintDensity.Option12;
                    break;
                case "ns0000:Option13":
                    printDensity = PrintDensity.Option13;
                    break;
                case "ns0000:Option14":
                    printDensity = PrintDensity.Option14;
                    break;
                case "ns0000:Option15":
                    printDensity = PrintDensity.Option15;
                    break;
            }
            return printDensity;
        }

        /// <summary>
        /// Same pattern on psk:PageMediaType. A missing feature, or any name other than the two
        /// mapped ones, reads as mtDefault.
        /// </summary>
        internal MediaType MediaType
        {
            get
            {
                MediaType mediaType = MediaType.mtDefault;
                XmlNode mediaTypeNode = _printTicketXml.SelectSingleNode("psf:PrintTicket/psf:Feature[@name='psk:PageMediaType']/psf:Option", _printTicketNs);
                if (mediaTypeNode != null)
                {
                    mediaType = XmlOptionToMediaType(mediaTypeNode.Attributes["name"].Value);
                }
                return mediaType;
            }
            set
            {
                XmlNode mediaTypeNode = _printTicketXml.SelectSingleNode("psf:PrintTicket/psf:Feature[@name='psk:PageMediaType']/psf:Option", _printTicketNs);
                if (mediaTypeNode != null)
                {
                    mediaTypeNode.Attributes["name"].Value = MediaTypeToXmlOption(value);
                    UpdatePrintTicket();
                }
            }
        }

        /// <summary>
        /// Media type reuses the ns0000:Option1 and Option2 names that speed and density also use.
        /// Only the enclosing Feature tells them apart.
        /// </summary>
        private string MediaTypeToXmlOption(MediaType value)
        {
            switch (value)
            {
                case MediaType.mtDefault:
                    return "ns0000:Option1";
                case MediaType.mtDurable:
                    return "ns0000:Option2";
                default:
                    return string.Empty;
            }
        }

        private MediaType XmlOptionToMediaType(string value)
        {
            MediaType mediaType = MediaType.mtDefault;
            switch (value)
            {
                case "ns0000:Option1":
                    mediaType = MediaType.mtDefault;
                    break;
                case "ns0000:Option2":
                    mediaType = MediaType.mtDurable;
                    break;
            }
            return mediaType;
        }


        /// <summary>
        /// Gated on the capabilities. Unless the printer lists ns0000:OptionLeft under
        /// psk:JobInputBin, the getter returns Auto and the setter does nothing.
        /// </summary>
        internal RollSelection RollSelection
        {
            get
            {
                RollSelection rollSelection = RollSelection.Auto;
                if (IsRollSelectionSupported())
                {
                    XmlNode inputBinNode = _printTicketXml.SelectSingleNode("psf:PrintTicket/psf:Feature[@name='psk:JobInputBin']/psf:Option", _printTicketNs);
                    if (inputBinNode != null)
                    {
                        rollSelection = XmlOptionToRollSelection(inputBinNode.Attributes["name"].Value);
                    }
                }
                return rollSelection;
            }
            set
            {
                if (IsRollSelectionSupported())
                {
                    XmlNode inputBinNode = _printTicketXml.SelectSingleNode("psf:PrintTicket/psf:Feature[@name='psk:JobInputBin']/psf:Option", _printTicketNs);
                    if (inputBinNode != null)
                    {
                        inputBinNode.Attributes["name"].Value = RollSelectionToXmlOption(value);
                    }
                    // Once support is confirmed, the ticket is rebuilt and committed even when it
                    // has no JobInputBin option to change.
                    UpdatePrintTicket();
                }
            }
        }

        private bool IsRollSelectionSupported()
        {
            // Only the Left option is probed, and the accessors treat its presence as support for
            // all three choices.
            XmlNode inputBinNode = _printCapabilitiesXml.SelectSingleNode("psf:PrintCapabilities/psf:Feature[@name='psk:JobInputBin']/psf:Option[@name='ns0000:OptionLeft']", _printCapabilitiesNs);
            return inputBinNode != null;
        }

        private string RollSelectionToXmlOption(RollSelection rollSelection)
        {
            switch (rollSelection)
            {
                // Auto uses the standard psk:AutoSelect keyword, while Left and Right use vendor
                // names. XmlOptionToRollSelection reads any unlisted name as Auto.
                case RollSelection.Auto:
                    return "psk:AutoSelect";
                case RollSelection.Left:
                    return "ns0000:OptionLeft";
                case RollSelection.Right:
                    return "ns0000:OptionRight";
                default:
                    return string.Empty;
            }
        }

        private RollSelection XmlOptionToRollSelection(string value)
        {
            RollSelection rollSelection = RollSelection.Auto;
            switch (value)
            {
                case "psk:AutoSelect":
                    rollSelection = RollSelection.Auto;
                    break;
                case "ns0000:OptionLeft":
                    rollSelection = RollSelection.Left;
                    break;
                case "ns0000:OptionRight":
                    rollSelection = RollSelection.Right;
                    break;
            }
            return rollSelection;
        }

        /// <summary>
        /// Reads or writes ns0000:DocumentOEMRotate. A missing feature reads as Unknown, but a
        /// present option with an unrecognized name reads as Portrait, because
        /// XmlOptionToOrientation starts from Portrait.
        /// </summary>
        internal PageOrientation Orientation
        {
            get
            {
                PageOrientation orientation = PageOrientation.Unknown;
                XmlNode orientationNode = _printTicketXml.SelectSingleNode("psf:PrintTicket/psf:Feature[@name='ns0000:DocumentOEMRotate']/psf:Option", _printTicketNs);
                if (orientationNode != null)
                {
                    orientation = XmlOptionToOrientation(orientationNode.Attributes["name"].Value);
                }
                return orientation;
            }
            set
            {
                XmlNode orientationNode = _printTicketXml.SelectSingleNode("psf:PrintTicket/psf:Feature[@name='ns0000:DocumentOEMRotate']/psf:Option", _printTicketNs);
                if (orientationNode != null)
                {
                    orientationNode.Attributes["name"].Value = OrientationToXmlOption(value);
                    UpdatePrintTicket();
                }
            }
        }

        /// <summary>
        /// Landscape pairs with ns0000:Landspace180 and ReverseLandscape with ns0000:Landspace.
        /// Portrait and ReversePortrait use Porital and Porital180. XmlOptionToOrientation holds
        /// the same pairs reversed, so the two switches must change together.
        /// </summary>
        private string OrientationToXmlOption(PageOrientation value)
        {
            switch (value)
            {
                case PageOrientation.Landscape:
                    return "ns0000:Landspace180";
                case PageOrientation.Portrait:
                    return "ns0000:Porital";
                case PageOrientation.ReverseLandscape:
                    return "ns0000:Landspace";
                case PageOrientation.ReversePortrait:
                    return "ns0000:Porital180";
                default:
                    return string.Empty;
            }
        }

        private PageOrientation XmlOptionToOrientation(string value)
        {
            PageOrientation orientation = PageOrientation.Portrait;
            switch (value)
            {
                case "ns0000:Landspace180":
                    orientation = PageOrientation.Landscape;
                    break;
                case "ns0000:Porital":
                    orientation = PageOrientation.Portrait;
                    break;
                case "ns0000:Landspace":
                    orientation = PageOrientation.ReverseLandscape;
                    break;
                case "ns0000:Porital180":
                    orientation = PageOrientation.ReversePortrait;
                    break;
            }
            return orientation;
        }


        /// <summary>
        /// Returns at once before a successful Init. Otherwise it sets the rotate feature's
        /// selection type to psk:PickOne and its display name to OEMRotate, and renames the first
        /// option and its display name. It then commits the ticket even when no node was found.
        /// </summary>
        public void SetOrientation()
        {
            if (_printTicketNs == null)
            {
                return;
            }
            XmlNode orientationNode = _printTicketXml.SelectSingleNode("psf:PrintTicket/psf:Feature[@name='ns0000:DocumentOEMRotate']", _printTicketNs);

            XmlNode sel_node = orientationNode?.SelectSingleNode("psf:Property[@name='psf:SelectionType']/psf:Value", _printTicketNs);
            if (sel_node != null)
            {
                sel_node.InnerText = "psk:PickOne";
            }
            XmlNode disp_node = orientationNode?.SelectSingleNode("psf:Property[@name='psk:DisplayName']/psf:Value", _printTicketNs);
            if (disp_node != null)
            {
                disp_node.InnerText = "OEMRotate";
            }

            List<string> opts = new List<string> { "Porital180", "Porital", "Landspace180", "Landspace" };
            foreach (var opt in opts)
            {
                XmlNode optionNode = orientationNode?.SelectSingleNode("psf:Option", _printTicketNs);
                if (optionNode != null)
                {
                    XmlNode displayNameNode = optionNode.SelectSingleNode("psf:Property[@name='psk:DisplayName']/psf:Value", _printCapabilitiesNs);
                    if (displayNameNode != null)
                    {
                        optionNode.Attributes["name"].Value = "ns0000:" + opt;
                        displayNameNode.InnerText = opt;
                    }
                }
            }
            UpdatePrintTicket();
        }

        /// <summary>
        /// The only public setting accessor that tolerates a missing ticket. With no XML it reads
        /// DieCutLabel and a set does nothing, and any exception in either accessor is caught and
        /// dropped.
        /// </summary>
        public PaperType PaperType
        {
            get
            {
                PaperType paperType = PaperType.DieCutLabel;
                try
                {
                    XmlNode paperTypeNode = _printTicketXml?.SelectSingleNode("psf:PrintTicket/psf:Feature[@name='ns0000:DocumentOEMPaperType']/psf:Option", _printTicketNs);
                    if (paperTypeNode != null)
                    {
                        paperType = XmlOptionToPaperType(paperTypeNode.Attributes["name"].Value);
                    }
                }
                catch (Exception ex)
                {

                }

                return paperType;
            }
            set
            {
                try
                {
                    XmlNode paperTypeNode = _printTicketXml?.SelectSingleNode("psf:PrintTicket/psf:Feature[@name='ns0000:DocumentOEMPaperType']/psf:Option", _printTicketNs);
                    if (paperTypeNode != null)
                    {
                        paperTypeNode.Attributes["name"].Value = PaperTypeToXmlOption(value);
                        UpdatePrintTicket();
                    }
                }
                catch (Exception ex)
                {

                }
            }
        }

        /// <summary>
        /// ContinueLabel and BlackMarkLabel have their own names. DieCutLabel and any other value
        /// map to ns0000:LabelWithGap, and XmlOptionToPaperType reads any unknown name back as
        /// DieCutLabel.
        /// </summary>
        private string PaperTypeToXmlOption(PaperType value)
        {
            switch (value)
            {
                case PaperType.ContinueLabel:
                    return "ns0000:ContinuousPaper";
                case PaperType.BlackMarkLabel:
                    return "ns0000:LabelWithMarks";
                default:
                    return "ns0000:LabelWithGap";
            }
        }

        private PaperType XmlOptionToPaperType(string value)
        {
            switch (value)
            {
                case "ns0000:ContinuousPaper":
                    return PaperType.ContinueLabel;
                case "ns0000:LabelWithMarks":
                    return PaperType.BlackMarkLabel;
                default:
                    return PaperType.DieCutLabel;
            }
        }

        /// <summary>
        /// The same clamp as SetPrintDensity, over 1 to 5. 3 gives Option3, while 0, 6 or -1 give
        /// Option5.
        /// </summary>
        internal PrintSpeed SetSpeed(int value)
        {
            PrintSpeed printSpeed = PrintSpeed.Option5;
            switch (value)
            {
                case 1:
                    printSpeed = PrintSpeed.Option1;
                    break;
                case 2:
                    printSpeed = PrintSpeed.Option2;
                    break;
                case 3:
                    printSpeed = PrintSpeed.Option3;
                    break;
                case 4:
                    printSpeed = PrintSpeed.Option4;
                    break;
                case 5:
                    printSpeed = PrintSpeed.Option5;
                    break;
                default:
                    printSpeed = PrintSpeed.Option5;
                    break;
                    

            }
            return printSpeed;
        }
        /// <summary>
        /// Reads or writes the first Option of ns0000:DocumentOEMPrintSpeed. A missing feature or
        /// an unknown name reads as Option5, and a set on a ticket without the feature does
        /// nothing.
        /// </summary>
        internal PrintSpeed PrintSpeed
        {
            get
            {
                PrintSpeed printSpeed = PrintSpeed.Option5;
                XmlNode speedNode = _printTicketXml.SelectSingleNode("psf:PrintTicket/psf:Feature[@name='ns0000:DocumentOEMPrintSpeed']/psf:Option", _printTicketNs);
                if (speedNode != null)
                {
                    printSpeed = XmlOptionToPrintSpeed(speedNode.Attributes["name"].Value);
                }
                return printSpeed;
            }
            set
            {
                XmlNode speedNode = _printTicketXml.SelectSingleNode("psf:PrintTicket/psf:Feature[@name='ns0000:DocumentOEMPrintSpeed']/psf:Option", _printTicketNs);
                if (speedNode != null)
                {
                    speedNode.Attributes["name"].Value = PrintSpeedToXmlOption(value);
                    UpdatePrintTicket();
                }
            }
        }

        /// <summary>
        /// Uses the same Option1 to Option5 strings as density, so only the Feature the option sits
        /// under separates speed from density.
        /// </summary>
        private string PrintSpeedToXmlOption(PrintSpeed value)
        {
            switch (value)
            {
                case PrintSpeed.Option1:
                    return "ns0000:Option1";
                case PrintSpeed.Option2:
                    return "ns0000:Option2";
                case PrintSpeed.Option3:
                    return "ns0000:Option3";
                case PrintSpeed.Option4:
                    return "ns0000:Option4";
                case PrintSpeed.Option5:
                    return "ns0000:Option5";
                default:
                    return string.Empty;
            }
        }

        private PrintSpeed XmlOptionToPrintSpeed(string value)
        {
            PrintSpeed printSpeed = PrintSpeed.Option5;
            switch (value)
            {
                case "ns0000:Option1":
                    printSpeed = PrintSpeed.Option1;
                    break;
                case "ns0000:Option2":
                    printSpeed = PrintSpeed.Option2;
                    break;
                case "ns0000:Option3":
                    printSpeed = PrintSpeed.Option3;
                    break;
                case "ns0000:Option4":
                    printSpeed = PrintSpeed.Option4;
                    break;
                case "ns0000:Option5":
                    printSpeed = PrintSpeed.Option5;
                    break;
            }
            return printSpeed;
        }

        
        /// <summary>
        /// Every successful set ends here. Save leaves the stream at its end, so it is rewound
        /// before the PrintTicket constructor reads it. _ticket must be replaced before Commit,
        /// because Commit sends it through Ticket.
        /// </summary>
        private void UpdatePrintTicket()
        {
            using (MemoryStream stream = new MemoryStream())
            {
                _printTicketXml.Save(stream);
                stream.Seek(0, System.IO.SeekOrigin.Begin);
                _ticket = new PrintTicket(stream);
                Commit();
            }
        }

        private void UpdatePrintTicketXml()
        {
            using (var ticketStream = _ticket.GetXmlStream())
            {
                _printTicketXml = new XmlDocument();
                _printTicketXml.Load(ticketStream);
            }
        }

        /// <summary>
        /// Writes the size into the ticket's first PageMediaSize option and renames that option to
        /// optionName; nothing happens before Init. Print Schema media sizes are in microns, so a
        /// 50 by 30 mm label is width 50000 and height 30000. Values are written only when the
        /// option already has both MediaSizeWidth and MediaSizeHeight values, but the ticket is
        /// committed either way.
        /// </summary>
        public void SetPaperSize(Orientation orientation, int width, int height, string optionName = "psk:CustomMediaSize")
        {
            if (_printTicketNs == null)
            {
                return;
            }
            XmlNode paperSizeNode = _printTicketXml.SelectSingleNode("psf:PrintTicket/psf:Feature[@name='psk:PageMediaSize']", _printTicketNs);
            XmlNode optionNode = paperSizeNode?.SelectSingleNode("psf:Option", _printTicketNs);
            if (optionNode != null)
            {
                // This query uses the capabilities namespace manager. It binds psf and psk to the
                // same URIs as the ticket's manager, so the query resolves the same way.
                XmlNode widthNode = optionNode.SelectSingleNode("psf:ScoredProperty[@name='psk:MediaSizeWidth']/psf:Value", _printCapabilitiesNs);
                XmlNode heightNode = optionNode.SelectSingleNode("psf:ScoredProperty[@name='psk:MediaSizeHeight']/psf:Value", _printCapabilitiesNs);
                if (widthNode != null && heightNode != null)
                {
                    optionNode.Attributes["name"].Value = optionName;
                    widthNode.InnerText = width.ToString();
                    heightNode.InnerText = height.ToString();
                }
            }
            UpdatePrintTicket();

        }


        // 선택지 리스트 확인
        private List<CyvezaPageResolution> GetPageResolutions()
        {
            // Collects every capabilities PageResolution option that has a name and both
            // ResolutionX and ResolutionY values, skipping the rest. Values are parsed with
            // Convert.ToSingle under the current culture, and an empty list means no usable
            // option.
            List<CyvezaPageResolution> resolutionList = new List<CyvezaPageResolution>();

            // x축, y축 해상도 지원여부 확인
            XmlNode resolutionNode = _printCapabilitiesXml.SelectSingleNode("psf:PrintCapabilities/psf:Feature[@name='psk:PageResolution']", _printCapabilitiesNs);
            if (resolutionNode != null)
            {
                var options = resolutionNode.SelectNodes("psf:Option", _printCapabilitiesNs);
                foreach (XmlNode option in options)
                {
                    XmlNode xres = option.SelectSingleNode("psf:ScoredProperty[@name='psk:ResolutionX']/psf:Value", _printCapabilitiesNs);
                    XmlNode yres = option.SelectSingleNode("psf:ScoredProperty[@name='psk:ResolutionY']/psf:Value", _printCapabilitiesNs);
                    if (option.Attributes["name"] != null)
                    {
                        string optionName = option.Attributes["name"].Value;
                        if (xres != null && yres != null)
                        {
                            resolutionList.Add(new CyvezaPageResolution(optionName, Convert.ToSingle(xres.InnerText), Convert.ToSingle(yres.InnerText)));
                        }
                    }

                }
            }
            return resolutionList;
        }

        /// <summary>
        /// Picks the resolution with the largest X times Y: for example, 300 by 300 (90000) wins
        /// over 203 by 203 (41209). OrderByDescending is stable, so ties keep capabilities order.
        /// The choice is written only into a first ticket option that already holds both values,
        /// and nothing is committed when no resolution was found.
        /// </summary>
        private void SetMaxResolution()
        {

            var resolutionList = GetPageResolutions();
            if (resolutionList.Count > 0)
            {

                var orderByValue = resolutionList.OrderByDescending(x => x.X * x.Y);

                XmlNode resolutionNode = _printTicketXml.SelectSingleNode("psf:PrintTicket/psf:Feature[@name='psk:PageResolution']", _printTicketNs);
                XmlNode optionNode = resolutionNode?.SelectSingleNode("psf:Option", _printTicketNs);
                if (optionNode != null)
                {
                    XmlNode resolutionXNode = optionNode.SelectSingleNode("psf:ScoredProperty[@name='psk:ResolutionX']/psf:Value", _printCapabilitiesNs);
                    XmlNode resolutionYNode = optionNode.SelectSingleNode("psf:ScoredProperty[@name='psk:ResolutionY']/psf:Value", _printCapabilitiesNs);
                    if (resolutionXNode != null && resolutionYNode != null)
                    {
                        optionNode.Attributes["name"].Value = orderByValue.ElementAt(0).Name;
                        resolutionXNode.InnerText = orderByValue.ElementAt(0).X.ToString();
                        resolutionYNode.InnerText = orderByValue.ElementAt(0).Y.ToString();
                    }
                }

                UpdatePrintTicket();
            }

        }


        /// <summary>
        /// Merges Ticket as a delta over the queue's current user ticket, or its default, and has
        /// the queue validate the result. The validated ticket becomes the queue's UserPrintTicket,
        /// and printQueue.Commit writes it to the print server. If the queue can no longer be
        /// found, nothing is stored.
        /// </summary>
        private void Commit()
        {
            PrintQueue printQueue = GetPrintQueue(_printerName);
            if (printQueue != null)
            {
                System.Printing.ValidationResult result = printQueue.MergeAndValidatePrintTicket(printQueue.UserPrintTicket ?? printQueue.DefaultPrintTicket, Ticket);

                printQueue.UserPrintTicket = result.ValidatedPrintTicket;
                printQueue.Commit();
            }
        }
    }
}
