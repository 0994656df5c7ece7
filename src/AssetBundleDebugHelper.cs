/*
 * Each frame, if a Text component is on the same object, rewrites it with two fixed header lines
 * and then, for each entry in the bundle manager's contents, its key, CRC in hex, whether a bundle
 * object is held, and the latest and load-in-progress flags.
 */
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

public class AssetBundleDebugHelper : MonoBehaviour
{
    private Text m_text;

    void Start()
    {
        m_text = gameObject.GetComponent<Text>();
    }

    void Update()
    {
        // Without a Text component found in Start, Update does nothing.
        if(m_text!=null)
        {
            StringBuilder builder = new StringBuilder();

            builder.AppendFormat("{0}\n", "1710131500");
            builder.AppendFormat("{0}\n","com.example.sonicboomandroid");

            builder.AppendLine(string.Empty);

            foreach (KeyValuePair<string, AssetBundleManager.AssetBundleRef> kv in AssetBundleManager.Contents)
            {
                builder.AppendFormat("{0}\n", kv.Key);
                builder.AppendFormat("\t- CRC : {0} .. isReady : {1}\n",kv.Value.m_crc.ToString("X"), (kv.Value.m_assetBundle!=null).ToString());
                builder.AppendFormat("\t- isLatest : {0} .. loadInProgress : {1}\n",
                    (kv.Value.m_isLatest).ToString(),
                    (kv.Value.m_loadInProgress).ToString());
                builder.AppendLine(string.Empty);
            }   
            m_text.text = builder.ToString();
        }
    }
}
