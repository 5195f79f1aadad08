/*
 * Serves as the base for NGUI panels. Named scene references live in the serialized onSceneItems
 * list and are read through the string indexer. Init runs extraInit once; Close runs onClose once
 * and then destroys the panel's GameObject. Subclasses finish their own setup before calling
 * base.Init.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// UI管理基类
/// </summary>
public class UIManagerBase : MonoBehaviour
{
    public List<MyDictionay> onSceneItems = new List<MyDictionay>();

    /// <summary>
    /// Throws when no entry has the key, so every key a subclass uses must exist on the prefab.
    /// </summary>
    public PropertyReference this[string _Key]
    {
        get { return GetPropertyFromList(_Key); }
    }
    /// <summary>
    /// 初始化额外事件【删除prefab上的脚本和动画】
    /// </summary>
    public Action extraInit = null;
    /// <summary>
    /// 界面关闭额外事件
    /// </summary>
    public Action onClose = null;

    /// <summary>
    /// 通过键值获取字典内容
    /// </summary>
    private PropertyReference GetPropertyFromList(string key)
    {
        // Linear scan; with duplicate keys, the first entry in list order wins.
        var pRef = from t in onSceneItems
                   where t.Key == key
                   select t.Value;

        if (pRef.Count() == 0) throw new Exception("Dont contain this key : " + key);

        return pRef.First();

    }
        /// <summary>
        /// 初始化
        /// </summary>
        protected virtual void Init()
        {
            if (extraInit != null)
            {
                // Cleared after running so that a repeated Init does not repeat it.
                extraInit();
                extraInit = null;
            }
        }

    /// <summary>
    /// 关闭
    /// </summary>
    public virtual void Close()
    {
        if (onClose != null)
        {
            // Cleared after running so the callback fires at most once.
            onClose();
            onClose = null;
        }
        Destroy(gameObject);
    }

    /// <summary>
    /// 删除不需要的动画
    /// </summary>
    public virtual void RemoveTween(GameObject go)
    {
        // Destroys only the UITweener that GetComponent returns; any others on the object stay.
        UITweener tw = go.GetComponent<UITweener>();
        Destroy(tw);
    }

    /// <summary>
    /// Serializable so Unity can store the key/value list in the inspector.
    /// </summary>
    [Serializable]
    public class MyDictionay
    {
        public string Key;
        public PropertyReference Value;

        /// <summary>
        /// MyDictionay构造
        /// </summary>
        /// <param name="k">Key</param>
        /// <param name="v">Value</param>
        public MyDictionay(string k, PropertyReference v)
        {
            Key = k;
            Value = v;
        }
    }
}
