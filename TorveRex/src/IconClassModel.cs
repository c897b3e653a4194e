/*
 * Holds one icon material record. Id, name, status and url are auto-properties. Six further
 * properties for group, type, group number, level and parent are each backed by an explicit
 * private field.
 */
namespace TorveRex
{
    public class IconClassModel
    {

        public string materialId { get; set; }

        public string materialName { get; set; }

        public string materialStatus { get; set; }

        public string materialUrl { get; set; }

        /// <summary>
        /// Each backing field is read and written only through its matching property, with no
        /// checks, so these behave the same as auto-properties.
        /// </summary>
        private string materialGroupId;

        public string MaterialGroupId
        {
            get { return materialGroupId; }
            set { materialGroupId = value; }
        }

        private string materialGroupName;

        public string MaterialGroupName
        {
            get { return materialGroupName; }
            set { materialGroupName = value; }
        }

        private string materialType;

        public string MaterialType
        {
            get { return materialType; }
            set { materialType = value; }
        }

        private string materialGroupNum;

        public string MaterialGroupNum
        {
            get { return materialGroupNum; }
            set { materialGroupNum = value; }
        }

        /// <summary>
        /// Level is an int and defaults to 0 when unset, while the string fields default to null.
        /// </summary>
        private int level;

        public int Level
        {
            get { return level; }
            set { level = value; }
        }

        private string parentId;

        public string ParentId
        {
            get { return parentId; }
            set { parentId = value; }
        }
    }
}
