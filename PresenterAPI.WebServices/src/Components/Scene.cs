using System;
using System.Collections.Generic;
using System.Xml;

namespace PresenterAPI.WebServices.Components
{
    /// <summary>
    /// A scene of a presentation.
    /// </summary>
    public class Scene
    {
        public int id;

        /// <summary>
        /// Reads every &lt;scene&gt;&lt;id/&gt;&lt;/scene&gt; of a data node into a List&lt;Scene&gt;.
        /// </summary>
        public static object fromResponseArray(XmlNode dataNode)
        {
            List<Scene> scenes = new List<Scene>();
            foreach (XmlNode xScene in dataNode.SelectNodes("scene"))
            {
                Scene scene = new Scene();
                scene.id = Convert.ToInt32(xScene.SelectSingleNode("id").InnerText);
                scenes.Add(scene);
            }
            return scenes;
        }
    }
}
