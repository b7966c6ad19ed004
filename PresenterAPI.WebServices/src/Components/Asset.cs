using System;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Linq;

namespace PresenterAPI.WebServices.Components
{
    /// <summary>
    /// A file of a presentation.
    /// </summary>
    public class Asset
    {
        public string filename;

        /// <summary>
        /// 1 images, 2 media, 3 audio, 4 scripts, 5 style, 6 flash.
        /// </summary>
        public int type;

        /// <summary>
        /// Reads every &lt;asset&gt;&lt;filename/&gt;&lt;type/&gt;&lt;/asset&gt; of a data node into a List&lt;Asset&gt;.
        /// </summary>
        public static object fromResponseArray(XmlNode dataNode)
        {
            List<Asset> assets = new List<Asset>();
            foreach (XmlNode xAsset in dataNode.SelectNodes("asset"))
            {
                Asset asset = new Asset();
                asset.filename = xAsset.SelectSingleNode("filename").InnerText;
                asset.type = Convert.ToInt32(xAsset.SelectSingleNode("type").InnerText);
                assets.Add(asset);
            }
            return assets;
        }

        /// <summary>
        /// Returns the asset as one &lt;asset&gt; element, with no XML declaration.
        /// </summary>
        public static string SerializeObject(Asset asset)
        {
            XElement xAsset = new XElement("asset", new XElement("filename", asset.filename), new XElement("type", asset.type));
            return xAsset.ToString(SaveOptions.DisableFormatting);
        }
    }
}
