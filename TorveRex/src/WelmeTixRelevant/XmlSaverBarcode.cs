/*
 * Turns a barcode control's ControlInfosModel into a serializable record. The base constructor
 * fills the shared fields with the dpi. This class then copies the text, derives a hide flag and a
 * side flag from the text position, maps the barcode name to a type code and copies the
 * multiplier.
 */
using System;

namespace TorveRex.WelmeTixRelevant
{
    [Serializable]
    public class XmlSaverBarcode : XmlSaverTextBase 
    {
        public string content { get; set; }
        public int hidenText { get; set; }
        public int flags { get; set; }
        public int type { get; set; }
        public float multiplier { get; set; }


        /// <summary>
        /// XmlSerializer needs this parameterless constructor, and it leaves every field at its
        /// default.
        /// </summary>
        public XmlSaverBarcode()
        {

        }

        public XmlSaverBarcode(ControlInfosModel controlInfosModel, int dpi) : base(controlInfosModel, dpi)
        {
            // If either text or barcode info is missing, content stays null and the numbers stay
            // zero.
            if (controlInfosModel.textInfo != null && controlInfosModel.barCodeInfo != null)
            {
                content = controlInfosModel.textInfo.text;

                // A position of 0 gives 1; any other position, such as 2, gives 0.
                hidenText = (byte)(controlInfosModel.barCodeInfo.textPosition != 0 ? 0 : 1);// :相反

                if (controlInfosModel.barCodeInfo.textPosition != 0)
                {
                    // This runs only for a nonzero position: 1 gives 0 and any other value gives
                    // 1. For position 0, flags stays 0.
                    flags = (byte)(controlInfosModel.barCodeInfo.textPosition == 1 ? 0 : 1);
                }
                switch (controlInfosModel.barCodeInfo.barcodeType)
                {
                    case "CODE39":
                        type = 0;
                        break;
                    case "CODE128":
                        type = 1;
                        break;
                    case "ITF":
                        type = 2;
                        break;
                    case "CODABAR":
                        type = 3;
                        break;
                    case "EAN-13":
                        type = 4;
                        break;
                    case "EAN-8":
                        type = 5;
                        break;
                    case "UPC-A":
                        type = 6;
                        break;
                    case "UPC-E":
                        type = 7;
                        break;
                    // Unlisted names, and a null name, fall back to 1, the same code as CODE128.
                    default:
                        type = 1;
                        break;
                }
                multiplier = controlInfosModel.barCodeInfo.multiple;
            }
        }
    }
}
