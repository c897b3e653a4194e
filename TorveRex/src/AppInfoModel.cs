using System;

namespace TorveRex
{
    /// <summary>
    /// Flat, PascalCase view of one app version record. Every member is a plain settable property
    /// with no checks.
    /// </summary>
    public class AppInfoModel
    {
        public string AppVersionId { get; set; }
        public string NewVersion { get; set; }
        public string CreateDatetime { get; set; }
        public string AppId { get; set; }
        public string AppName { get; set; }
        public string Platform { get; set; }
        public string UpdateDatetime { get; set; }
        /// <summary>
        /// An int code. The meaning of each value is not defined in this type.
        /// </summary>
        public int AppVersionStatus { get; set; }
        public string FirmwareVersion { get; set; }
        public Boolean IsUpdate { get; set; }
        public string UpdateLog { get; set; }
        public Boolean IsForce { get; set; }
        public string NewMd5 { get; set; }
        /// <summary>
        /// An int, so a size above 2,147,483,647 cannot be stored here.
        /// </summary>
        public int TargetSize { get; set; }
        public string Url { get; set; }
    }
    /// <summary>
    /// Response envelope. The payload sits in data, and the other members describe the response
    /// itself.
    /// </summary>
    public class AppInfosRootModel
    {
        /// <summary>
        /// An int here, while AppInfosModel.status is a string. The two are not interchangeable
        /// without conversion.
        /// </summary>
        public int status { get; set; }

        public string timestamp { get; set; }

        /// <summary>
        /// Stays null when no payload is assigned, so readers must check it before dereferencing.
        /// </summary>
        public AppInfosModel data { get; set; }

        public string message { get; set; }

        public string logId { get; set; }

        public string sign { get; set; }
    }

    /// <summary>
    /// Lowercase members holding the same kind of record as AppInfoModel. Timestamps stay strings
    /// and are never parsed here.
    /// </summary>
    public class AppInfosModel
    {
        /// <summary>
        /// 编号
        /// </summary>
        public string id { get; set; }
        /// <summary>
        /// 应用ID
        /// </summary>
        public string appId { get; set; }
        /// <summary>
        /// 应用名称
        /// </summary>
        public string appName { get; set; }
        /// <summary>
        /// 短名称
        /// </summary>
        public string appShortName { get; set; }
        /// <summary>
        /// 版本ID
        /// </summary>
        public string versionId { get; set; }
        /// <summary>
        /// 平台类型
        /// </summary>
        public string platform { get; set; }
        /// <summary>
        /// 当前版本号
        /// </summary>
        public string version { get; set; }
        /// <summary>
        /// 新版本号
        /// </summary>
        public string newVersion { get; set; }
        /// <summary>
        /// 版本信息
        /// </summary>
        public string updateLog { get; set; }
        /// <summary>
        /// 资源ID
        /// </summary>
        public string resourceId { get; set; }
        /// <summary>
        /// 资源名称
        /// </summary>
        public string resourceName { get; set; }
        /// <summary>
        /// 资源链接
        /// </summary>
        public string resourceUrl { get; set; }
        /// <summary>
        /// 目的应用
        /// </summary>
        public string targetApp { get; set; }
        /// <summary>
        /// 白名单ID
        /// </summary>
        public string whitelistId { get; set; }
        /// <summary>
        /// 白名单名称
        /// </summary>
        public string whitelistName { get; set; }
        /// <summary>
        /// 强制升级
        /// </summary>
        public int updateForce { get; set; }
        /// <summary>
        /// 旧版本回滚
        /// </summary>
        public int rollBack { get; set; }
        /// <summary>
        /// 是否启动灰度发布
        /// </summary>
        public int start { get; set; }
        /// <summary>
        /// 是否结束灰度发布
        /// </summary>
        public int end { get; set; }
        /// <summary>
        /// 灰度发布启动时间
        /// </summary>
        public string startTime { get; set; }
        /// <summary>
        /// 灰色发布结束时间
        /// </summary>
        public string endTime { get; set; }
        /// <summary>
        /// 状态
        /// </summary>
        public string status { get; set; }
        /// <summary>
        /// 创建人ID
        /// </summary>
        public string creatorId { get; set; }
        /// <summary>
        /// 创建时间
        /// </summary>
        public string createTime { get; set; }
        /// <summary>
        /// 更新时间
        /// </summary>
        public string updateTime { get; set; }
        /// <summary>
        /// 删除时间
        /// </summary>
        public string deleteTime { get; set; }
        /// <summary>
        /// Kept as bool beside the int flag updateForce. Setting one does not change the other.
        /// </summary>
        public bool isUpdate { get; set; }
        public bool isForce { get; set; }
        public string url { get; set; }
    }
}
