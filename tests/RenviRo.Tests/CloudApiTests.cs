/*
 * Runs the helper calls the upload, icon, video and device windows make, against a local ApiServer
 * fed from JSON files. CloudFixture writes the catalogue files and one icon into a GUID-named temp
 * folder. It then starts the server on a free loopback port and points the three static Global
 * addresses at it. xUnit builds the fixture once for CloudApiTests and disposes it after the last
 * test. Files uploaded by one test therefore stay on the server for the later ones.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using CloudServer;
using Newtonsoft.Json;
using RenviRo.Tools;
using TorveRex;
using Xunit;

namespace RenviRo.Tests
{
    /// <summary>云平台替身在本机空闲端口启动，Global 的两个地址指向它；数据文件由测试写入</summary>
    public class CloudFixture : IDisposable
    {
        public readonly string Root = Path.Combine(Path.GetTempPath(), "renviro-cloud-" + Guid.NewGuid().ToString("N"));
        /// <summary>
        /// Every download of a served icon, sticker or video picture is compared byte for byte with
        /// this array, which is written as www/icons/a.png.
        /// </summary>
        public readonly byte[] IconBytes = { 0x89, 0x50, 0x4E, 0x47, 1, 2, 3 };
        private readonly ApiServer server;

        public CloudFixture()
        {
            string data = Path.Combine(Root, "Data");
            Directory.CreateDirectory(Path.Combine(data, "www", "icons"));
            File.WriteAllBytes(Path.Combine(data, "www", "icons", "a.png"), IconBytes);
            File.WriteAllText(Path.Combine(data, "products.json"), """
                {"products": [
                  {"productId": "1001", "productName": "P3000", "productSn": "Q007", "SNs": [{"id": "1", "productId": "1001", "sn": "Q007"}]},
                  {"productId": "1005", "productName": "D30", "productSn": "MIHP"}]}
                """);
            File.WriteAllText(Path.Combine(data, "templateGroups.json"), """
                {"pc": [{"templateGroupId": "201", "templateGroupName": "办公", "parentId": "0"}],
                 "common": [{"templateGroupId": "301", "templateGroupName": "收纳", "templateType": "COMMON"},
                            {"templateGroupId": "303", "templateGroupName": "花样", "templateType": "FLORAL"}],
                 "proxy": [{"id": "401", "name": "价签"}]}
                """);
            // Icon 5002 is in group 112, which none of the groups contains, so a query for group
            // 111 must leave it out.
            File.WriteAllText(Path.Combine(data, "facials.json"), """
                {"groups": [{"facialGroupId": "11", "facialGroupName": "安全", "parentId": "0",
                             "facialGroupList": [{"facialGroupId": "111", "facialGroupName": "警告", "parentId": "11"}]}],
                 "icons": [{"facialId": "5001", "facialName": "注意", "facialUrl": "/www/icons/a.png", "groupId": "111"},
                           {"facialId": "5002", "facialName": "别组", "facialUrl": "/www/icons/a.png", "groupId": "112"}]}
                """);
            File.WriteAllText(Path.Combine(data, "stickers.json"), """
                {"d30": {"groups": [{"labelStickerGroupId": "601", "labelStickerGroupName": "可爱"}, {"labelStickerGroupId": "602", "labelStickerGroupName": "办公"}],
                         "stickers": [{"labelStickerId": "6011", "labelStickerName": "星星", "labelStickerUrl": "/www/icons/a.png", "labelStickerGroupId": "601"},
                                      {"labelStickerId": "6021", "labelStickerName": "文件", "labelStickerUrl": "/www/icons/a.png", "labelStickerGroupId": "602"}]},
                 "proxy": {"groups": [{"labelStickerGroupId": "701", "labelStickerGroupName": "价签图标"}],
                           "stickers": [{"labelStickerId": "7011", "labelStickerName": "禁烟", "labelStickerUrl": "/www/icons/a.png", "labelStickerGroupId": "701"}]}}
                """);
            // Only tag 81 has productNum Q007, so the M002 tag tests the filtering by printer.
            // Nothing is written under www/videos, so the video URL is checked only by its prefix.
            File.WriteAllText(Path.Combine(data, "videos.json"), """
                {"videoTags": [
                  {"productNum": "Q007", "videoTagId": "81", "videoTagName": "入门", "videoTagSort": 1, "videoTagStatus": 1,
                   "videos": [{"videoId": "811", "videoName": "装纸", "videoUrl": "/www/videos/a.mp4", "videoSort": 1, "videoStatus": 1, "videoPic": "/www/icons/a.png"}]},
                  {"productNum": "M002", "videoTagId": "83", "videoTagName": "其他", "videos": []}]}
                """);
            // The two updateTime values fall on either side of the time the device-list test
            // passes, so the incremental query keeps only MIHP.
            File.WriteAllText(Path.Combine(data, "devices.json"), """
                {"list": [{"series": "P", "type": "P3000", "sn": "Q007", "pcIsEnabled": true, "updateTime": "2023-01-10 08:00:00"},
                          {"series": "D", "type": "D30", "sn": "MIHP", "pcIsEnabled": true, "updateTime": "2023-10-12 08:00:00"}]}
                """);
            // The doubled backslash is a JSON escape, so the parsed hardwareId holds a single
            // backslash.
            File.WriteAllText(Path.Combine(data, "landevik.json"), """
                {"data": [{"productId": "1", "productName": "E6000", "driverNameWin": "E6000", "hardwareId": "USBPRINT\\E6000", "hardwareIds": "USBPRINT\\E6000"}]}
                """);
            server = new ApiServer(data, Path.Combine(Root, "Uploads"));
            // Global gets the address without a trailing slash, since the video test expects URLs
            // of the form address + "/www/…". The server's prefix is given with the slash.
            string address = "http://localhost:" + FreePort();
            server.Start(address + "/");
            Global.QuinNetAddress = address;
            Global.tobaccoNetAddress = address;
            Global.landeVikNetAddress = address;
        }

        public static int FreePort()
        {
            // Binding port 0 lets the system choose an unused loopback port. The listener is
            // stopped at once, so nothing listens there when the number is returned.
            TcpListener l = new TcpListener(IPAddress.Loopback, 0);
            l.Start();
            int port = ((IPEndPoint)l.LocalEndpoint).Port;
            l.Stop();
            return port;
        }

        public void Dispose()
        {
            server.Stop();
            // Deleting recursively removes the uploads along with the data files.
            Directory.Delete(Root, true);
        }
    }

    /// <summary>云平台的各项工作：经 QuinBackstageSelectHelper，按窗口的调用方式</summary>
    public class CloudApiTests : IClassFixture<CloudFixture>
    {
        private readonly CloudFixture cloud;
        /// <summary>
        /// Created without arguments: the unreachable-address test shows that it reads
        /// Global.QuinNetAddress at call time.
        /// </summary>
        private readonly QuinBackstageSelectHelper helper = new QuinBackstageSelectHelper();

        public CloudApiTests(CloudFixture cloud)
        {
            this.cloud = cloud;
        }

        private static byte[] Download(string url)
        {
            // DownloadData throws on a failed status, so a missing or wrongly addressed file fails
            // the test instead of comparing as empty.
            return new WebClient().DownloadData(url);
        }

        [Fact]
        public void ProductList_GivesTheUploadWindowsTheirProductCheckBoxes()
        {
            var list = helper.GetProductList();

            Assert.Equal(new[] { "P3000:1001", "D30:1005" }, list.Select(p => p.productName + ":" + p.productId));
            Assert.Equal("Q007", list[0].SNs.Single().sn);
        }

        [Fact]
        public void StandardIcons_GroupsInTwoLevels_ThenTheIconsOfOneSubGroupAreServed()
        {
            var groups = helper.GetIconClass("Q007");
            // The nested facialGroupList is expected flattened into one list: the outer group at
            // Level 0, and its child at Level 1 with ParentId 11.
            var a = groups.Single(g => g.Level == 0);
            var b = groups.Single(g => g.Level == 1);
            Assert.Equal(("11", "安全"), (a.MaterialGroupId, a.MaterialGroupName));
            Assert.Equal(("111", "警告", "11"), (b.MaterialGroupId, b.MaterialGroupName, b.ParentId));

            var icons = helper.GetIcon(b.MaterialGroupId, "Q007");

            Assert.Equal(("5001", "注意"), (icons.Single().materialId, icons.Single().materialName));
            // facialUrl is relative in the file, so a successful download shows the helper
            // resolved it against the server address.
            Assert.Equal(cloud.IconBytes, Download(icons.Single().materialUrl));
        }

        [Fact]
        public void StickerCatalogues_D30AndProxy_GroupsThenTheStickersOfOneGroup()
        {
            var d30Groups = helper.GetD30IconClass();
            Assert.Equal(new[] { "601", "602" }, d30Groups.Select(g => g.labelStickerGroupId));
            // Asking for group 602 must return only sticker 6021, not 6011 from group 601.
            var d30 = helper.GetD30IconInfo(d30Groups[1].labelStickerGroupId);
            Assert.Equal(("6021", "文件"), (d30.Single().labelStickerId, d30.Single().labelStickerName));
            Assert.Equal(cloud.IconBytes, Download(d30.Single().labelStickerUrl));

            var proxyGroups = helper.GetProxyIconClass();
            var proxy = helper.GetProxyIconInfo(proxyGroups.Single().labelStickerGroupId);
            Assert.Equal(("7011", "禁烟"), (proxy.Single().labelStickerId, proxy.Single().labelStickerName));
        }

        /// <summary>UploadWindow：分类 → 上传图片和 Excel → 模板地址换成返回的 URL → 上传模板（小标平台 / LabelMaster 代理平台）</summary>
        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void UploadWindow_FilesAndTemplate_AreHeldUnderTheGroupAndServedBack(bool labelMaster)
        {
            // Takes the first group of the catalogue that the labelMaster flag selects, so each
            // platform is tested with a group the server knows.
            string groupId = helper.GetAllTemplateSubGroupNew("zh-cn", labelMaster)[0].templateGroupId;
            byte[] bg = { 1, 2, 3 }, preview = { 4, 5 }, excel = Encoding.UTF8.GetBytes("a,b\r\n1,2");
            // The flag becomes part of the name (价签False, 价签True) because uploads stay on the
            // shared server and the lookup below picks the template by name.
            string name = "价签" + labelMaster;

            UploadData ud = helper.UploadFile(bg, name + "bg.png", preview, name + "s.png", excel, "数据.csv", labelMaster);

            Assert.Equal(bg, Download(ud.bgImageUrl));
            Assert.Equal(preview, Download(ud.sImageUrl));
            Assert.Equal(excel, Download(ud.excelUrl));
            var model = new TemplateModel { labelName = name, previewImageUrl = ud.sImageUrl, previewImageId = ud.sImageId, adaptDevices = new[] { "P3000" } };
            // Nulls are left out of the JSON, and exactly these bytes are expected back from the
            // template's MaterialUrl.
            byte[] json = Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(model, new JsonSerializerSettings { NullValueHandling = NullValueHandling.Ignore }));

            Assert.True(helper.UploadTemplate(json, groupId, "1001", name, "zh-cn", labelMaster));

            // Product 1001 is the one whose productSn is Q007, so a template uploaded for 1001 is
            // expected in the Q007 listing of its group.
            var held = helper.GetWebLableDetail(groupId, "Q007").Single(t => t.MaterialName == name);
            Assert.Equal(groupId, held.MaterialGroupId);
            Assert.Equal(ud.sImageUrl, held.MaterialThumbUrl);
            Assert.Equal(json, Download(held.MaterialUrl));
        }

        /// <summary>D30UploadWindow：COMMON 分类 → 上传预览图 → 以其 imageId 上传模板</summary>
        [Fact]
        public void D30UploadWindow_CommonTemplate_IsHeldWithItsPreviewImage()
        {
            var groups = helper.GetQueryAllTemplateGroup("zh-cn", "COMMON");
            // Only 301 has templateType COMMON; 303 is FLORAL, so the type filter must drop it.
            Assert.Equal(new[] { "301:收纳" }, groups.Select(g => g.LableId + ":" + g.LableName));
            // Only a preview image is sent, with the background and Excel arguments null. The
            // returned sImageId is what the template upload refers to.
            UploadData ud = helper.UploadFile(null, null, new byte[] { 7 }, "d30s.png", null, null, false);

            Assert.True(helper.UploadFlowerTemplate(Encoding.UTF8.GetBytes("{}"), "301", "1005", "d30", "COMMON", ud.sImageId, "zh-cn"));

            // Single holds because no other test uploads into group 301.
            var held = helper.GetWebLableDetail("301", "").Single();
            Assert.Equal(("d30", ud.sImageUrl), (held.MaterialName, held.MaterialThumbUrl));
        }

        [Fact]
        public void VideoList_OfTheSelectedPrinter_TagsWithTheirVideos()
        {
            var tags = helper.GetVideoInfo("Q007");

            var tag = tags.Single();
            Assert.Equal(("81", "入门", 1), (tag.videoTagId, tag.videoTagName, tag.videoTagSort));
            var video = tag.videos.Single();
            Assert.Equal(("811", "装纸"), (video.videoId, video.videoName));
            // videoUrl is relative in the file and is expected back prefixed with the server
            // address. videoPic is downloaded to show the same for a file that exists.
            Assert.StartsWith(Global.QuinNetAddress + "/www/videos/", video.videoUrl);
            Assert.Equal(cloud.IconBytes, Download(video.videoPic));
        }

        [Fact]
        public void DeviceList_FullThenOnlyDevicesUpdatedSinceLastUpdateTime()
        {
            PrinterDataModel all = helper.GetAllDeviceList();
            Assert.Equal(new[] { "Q007", "MIHP" }, all.list.Select(d => d.sn));
            // lastUpdateTime is expected to be the later of the two updateTime values.
            Assert.Equal("2023-10-12 08:00:00", all.lastUpdateTime);

            // Passing a time between the two updates leaves only MIHP, with updated expected true.
            PrinterDataModel since = helper.GetAllDeviceList("2023-05-01 00:00:00");
            Assert.Equal(new[] { "MIHP" }, since.list.Select(d => d.sn));
            Assert.True(since.updated);
        }

        [Fact]
        public void LandeVikProducts_ForTheDriverPrinterCheck()
        {
            TorveRex.LandevikNet.LandeVikNetRoot root = helper.GetProductListByLandeVikNet();
            // The helper returns the whole response root, so the status code is checked along with
            // the data.
            Assert.Equal(200, root.code);
            Assert.Equal(new[] { "E6000" }, root.data.Select(p => p.productName));
            Assert.Equal(@"USBPRINT\E6000", root.data[0].hardwareId);
        }

        [Fact]
        public void FailureStatus_UnknownGroups_HelpersReturnFalseAndNull()
        {
            // Group 999 is unknown to the server. The upload is expected to give false, the
            // template listing an empty list and the D30 sticker query null, so callers must check
            // each kind of result differently.
            Assert.False(helper.UploadTemplate(Encoding.UTF8.GetBytes("{}"), "999", "1001", "x", "zh-cn"));
            Assert.Empty(helper.GetWebLableDetail("999", ""));
            Assert.Null(helper.GetD30IconInfo("999"));
        }

        [Fact]
        public void UnreachableAddress_HelpersReturnWhatTheCallersCheck_NoThrow()
        {
            string saved = Global.QuinNetAddress;
            // A port that was just released has no listener, so each call fails to connect. The
            // helpers are expected to return empty, null or false instead of throwing.
            Global.QuinNetAddress = "http://localhost:" + CloudFixture.FreePort();
            try
            {
                Assert.Empty(helper.GetProductList());
                Assert.Null(helper.GetD30IconClass());
                Assert.Null(helper.UploadFile(new byte[] { 1 }, "bg.png", null, null, null, null));
                Assert.False(helper.UploadTemplate(new byte[] { 1 }, "201", "1001", "x", "zh-cn"));
            }
            finally
            {
                // Restored in finally because Global is static and the other tests in the class
                // rely on the fixture address.
                Global.QuinNetAddress = saved;
            }
        }
    }
}
