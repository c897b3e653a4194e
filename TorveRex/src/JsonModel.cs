/*
 * Defines a template document as a tree of plain classes. TemplateModel holds label size, paper
 * and dpi settings, image references, excel data, and arrays of ControlInfosModel and
 * EqualControlsModel. Each control record has a type string, a location and one slot for each kind
 * of content: text, bar code, QR code, icon, photo, line, shape, timestamp and table.
 * ControlInfosModel adds a merge slot whose children are ControlsModel records, which have no such
 * slot. A table stores row heights, column widths, merges and per-cell TextInfoModel entries.
 */
using System;

namespace TorveRex
{
    /// <summary>
    /// mergeControls is the only field ControlsModel lacks, so this is the only record that can
    /// hold a group of child controls.
    /// </summary>
    public class ControlInfosModel
    {
        public string type { get; set; }
        public LocationModel location { get; set; }
        public TextInfoModel textInfo { get; set; }
        public BarCodeInfoModel barCodeInfo { get; set; }
        public QRCodeInfoModel QRCodeInfo { get; set; }
        public FacialInfoModel facialInfo { get; set; }
        public PhotoInfoModel photoInfo { get; set; }
        public LineInfoModel lineInfo { get; set; }
        public ShapeInfoModel shapeInfo { get; set; }
        public TimeStampInfoModel timeStampInfo { get; set; }
        public TableInfoModel tableInfo { get; set; }
        public MergeControlsModel mergeControls { get; set; }

    }
    /// <summary>
    /// Matches ControlInfosModel without mergeControls, so a control inside a merge group cannot
    /// hold another group.
    /// </summary>
    public class ControlsModel
    {
        public string type { get; set; }
        public LocationModel location { get; set; }
        public TextInfoModel textInfo { get; set; }
        public BarCodeInfoModel barCodeInfo { get; set; }
        public QRCodeInfoModel QRCodeInfo { get; set; }
        public FacialInfoModel facialInfo { get; set; }
        public PhotoInfoModel photoInfo { get; set; }
        public LineInfoModel lineInfo { get; set; }
        public ShapeInfoModel shapeInfo { get; set; }
        public TimeStampInfoModel timeStampInfo { get; set; }
        public TableInfoModel tableInfo { get; set; }
    }
    public class EqualControlsModel
    {
        public string type { get; set; }
        /// <summary>
        /// Pairs several placements with a single set of content fields; an empty array leaves that
        /// content with no placement.
        /// </summary>
        public LocationModel[] locations { get; set; }
        public TextInfoModel textInfo { get; set; }
        public BarCodeInfoModel barCodeInfo { get; set; }
        public QRCodeInfoModel QRCodeInfo { get; set; }
        public FacialInfoModel facialInfo { get; set; }
        public PhotoInfoModel photoInfo { get; set; }
        public LineInfoModel lineInfo { get; set; }
        public ShapeInfoModel shapeInfo { get; set; }
        public TimeStampInfoModel timeStampInfo { get; set; }
        public TableInfoModel tableInfo { get; set; }
    }

    /// <summary>
    /// Refers to a spreadsheet by url, id and name, with its raw bytes and with a sheet index and
    /// selected row as ints that default to 0.
    /// </summary>
    public class ExcelDataModel
    {
        public string excelUrl { get; set; }
        public string excelId { get; set; }
        public int sheet { get; set; }
        public int selectRow { get; set; }
        public byte[] excelBT { get; set; }
        public string excelName { get; set; }


    }
    /// <summary>
    /// An icon can be given by id, by url or as base64 text. All three can be set at once, and this
    /// class does not say which one takes precedence.
    /// </summary>
    public class FacialInfoModel
    {
        public string iconID { get; set; }
        public string iconBase64 { get; set; }
        public string FacialId { get; set; }
        public string classA { get; set; }
        public string classB { get; set; }
        public string iconName { get; set; }
        public string groupID { get; set; }
        public string iconUrl { get; set; }
    }
    /// <summary>
    /// Holds only a control array, without any of the page fields of TemplateModel.
    /// </summary>
    public class FlowerTemplateModel
    {
        public ControlInfosModel[] controlInfos { get; set; }
    }
    /// <summary>
    /// Attached to a text entry through TextInfoModel.goodsInfoModel. subFontSize is text, and the
    /// flags are booleans that default to false.
    /// </summary>
    public class GoodsInfoModel
    {
        public string propertyKey { get; set; }
        public string subFontSize { get; set; }
        public bool canEdit { get; set; }
        public bool intType { get; set; }
        public bool expansion { get; set; }
        public bool equalFontSize { get; set; }
    }
    /// <summary>
    /// Gives a group of child controls its own background and preview image references, identified
    /// by the groupID and controlID strings.
    /// </summary>
    public class MergeControlsModel
    {
        public string groupID { get; set; }
        public string controlID { get; set; }
        public string backgroundImageUrl { get; set; }
        public string backgroundImageId { get; set; }
        public string previewImageUrl { get; set; }
        public string previewImageId { get; set; }

        public ControlsModel[] controls { get; set; }
    }
    /// <summary>
    /// Collects the name, id and url of a background image, a second image and a spreadsheet as
    /// nine separate strings.
    /// </summary>
    public class UploadData
    {
        public string bgImageName { get; set; }
        public string bgImageId { get; set; }
        public string bgImageUrl { get; set; }

        public string sImageId { get; set; }
        public string sImageName { get; set; }
        public string sImageUrl { get; set; }

        public string excelName { get; set; }
        public string excelUrl { get; set; }
        public string excelId { get; set; }
    }
    public class LineInfoModel
    {
        public int lineType { get; set; }
        public double interval { get; set; }
    }
    /// <summary>
    /// Every location value is an int, so a fractional position, size or angle cannot be kept here.
    /// </summary>
    public class LocationModel
    {
        public int x { get; set; }
        public int y { get; set; }
        public int width { get; set; }
        public int height { get; set; }
        public int rotateAngle { get; set; }
    }
    /// <summary>
    /// The image can come from a url or from a base64 string; brightness and contrast are ints that
    /// default to 0.
    /// </summary>
    public class PhotoInfoModel
    {
        public string imageUrl { get; set; }
        public int brightness { get; set; }
        public int contrast { get; set; }
        public string base64String { get; set; }
    }
    /// <summary>
    /// Type and error correction level are held as strings rather than numeric codes.
    /// </summary>
    public class QRCodeInfoModel
    {
        public string QRCodeType { get; set; }
        public string errorCorrectionLevel { get; set; }
        public string text { get; set; }
        public string excelColumn { get; set; }
    }
    /// <summary>
    /// shapeType is an int code, lineWidth is a double, and fill is a boolean that defaults to
    /// false.
    /// </summary>
    public class ShapeInfoModel
    {
        public int shapeType { get; set; }
        public double lineWidth { get; set; }
        public bool fill { get; set; }
    }
    /// <summary>
    /// rowHeight and columnWidth are per-row and per-column arrays. merges is a jagged array of int
    /// arrays, and textInfos places cell text by row and column. lineWidth is an int here, while
    /// ShapeInfoModel uses a double.
    /// </summary>
    public class TableInfoModel
    {
        public int lineWidth { get; set; }
        public int lineStyle { get; set; }
        public double[] rowHeight { get; set; }
        public double[] columnWidth { get; set; }
        public Int32[][] merges { get; set; }

        public TextInfosModel[] textInfos { get; set; }
    }

    /// <summary>
    /// Root of a template. It holds an int version plus a newVersion flag, label size as doubles,
    /// dpi and paperType as ints, and images either referenced by id and url or embedded as base64
    /// text or byte arrays.
    /// </summary>
    public class TemplateModel
    {
        public int version { get; set; }
        public bool newVersion { get; set; }
        public string labelName { get; set; }
        public int paperType { get; set; }
        public int dpi { get; set; }

        public double labelWidth { get; set; }
        public double labelHeight { get; set; }
        public int printDirection { get; set; }
        public string backgroundImageUrl { get; set; }
        public string backgroundImageId { get; set; }
        public string previewImageUrl { get; set; }
        public string previewImageId { get; set; }

        public string[] adaptDevices { get; set; }

        public int saveTimestamp { get; set; }

        public bool thermalPrinter { get; set; }
        public bool labelDirection { get; set; }
        public string backgroundImageBase64 { get; set; }

        /// <summary>
        /// A plain int array; this class fixes neither its length nor the order of the margins.
        /// </summary>
        public int[] pageMargins { get; set; }

        public ExcelDataModel excelData { get; set; }

        public ControlInfosModel[] controlInfos { get; set; }
        public byte[] backgroundImageBT { get; set; }

        public byte[] previewImageBT { get; set; }

        /// <summary>
        /// Kept apart from controlInfos, so code that reads a template must walk both arrays to
        /// reach every control.
        /// </summary>
        public EqualControlsModel[] equalControls { get; set; }
    }
    /// <summary>
    /// fontSize is a string and fontIntSize a double, so one size can be held in two forms that
    /// nothing keeps in step.
    /// </summary>
    public class TextInfoModel
    {
        public string text { get; set; }
        public string fontID { get; set; }
        public string fontName { get; set; }
        public string fontSize { get; set; }
        public double fontIntSize { get; set; }
        public int aligment { get; set; }
        public bool bold { get; set; }
        public bool italic { get; set; }
        public bool underline { get; set; }
        public bool strikethrough { get; set; }
        public double leading { get; set; }
        public double kerning { get; set; }
        public double lineSpace { get; set; }
        public string number { get; set; }
        public int autoAddNumber { get; set; }
        public int autoAddCount { get; set; }
        
        public string excelColumn { get; set; }
        public bool blackBackground { get; set; }
        public string placeholderText { get; set; }
        public bool bFixedText { get; set; }
        public GoodsInfoModel goodsInfoModel { get; set; }
    }
    /// <summary>
    /// Ties one TextInfoModel to a table cell through int row and column values.
    /// </summary>
    public class TextInfosModel
    {
        public int row { get; set; }
        public int column { get; set; }
        public TextInfoModel cellText { get; set; }
    }
    /// <summary>
    /// timestamp and dateOffset are ints and autoUpdateTime is a flag. The time and date formats
    /// are separate strings, and the selected index is also held as text.
    /// </summary>
    public class TimeStampInfoModel
    {
        public int timestamp { get; set; }
        public string timeFormat { get; set; }
        public string dateFormat { get; set; }
        public int dateOffset { get; set; }
        public bool autoUpdateTime { get; set; }
        public string timestampSelectIndex { get; set; }
    }








}
