/*
 * Records which item id is shown on each layer Transform of one avatar. Putting an item on a layer
 * takes the displaced item off every layer it occupies. StartChange opens a change session, waits
 * until the default clothing's layer data has been loaded through AssetBundleManager, and then
 * calls EndAction. EndChange closes the session. During a session, CheckDefault simulates an equip
 * or unequip on a copy keyed by layer name. It then applies through AvatarManager any default
 * clothing whose type would be left with no layers. DefaultFlg stays set while such defaults are
 * applied, so the items they displace are not added to AutoRemoveItemList.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine;
using Core.Base;

public class AvatarInfo : MonoBehaviour
{
    public AvatarManager.eBaseType AvatarType;
    /// <summary>
    /// Maps each layer Transform to the id of the item shown on it. One id can occupy several
    /// layers.
    /// </summary>
    private Dictionary<Transform, string> AvatarSetItem = new Dictionary<Transform, string>();
    private List<UserStandResource.UserStandResourceData.DefaultClothing> DefalutList;
    /// <summary>
    /// True outside a change session. StartChange sets it false and EndChange sets it true again.
    /// </summary>
    private bool EndFlg = true;
    private bool DefaultFlg;
    /// <summary>
    /// Layer names covered by each default clothing, paired with that clothing's type.
    /// GetDefaultList fills this list.
    /// </summary>
    public List<DefaultLayerClass> DefaultLayerList = new List<DefaultLayerClass>();
    /// <summary>
    /// Counts completed default clothing data loads. StartChange waits until it reaches
    /// DefalutList.Count. It is never reset, so the data is loaded once and reused by later
    /// sessions.
    /// </summary>
    private int DefaultCount;
    /// <summary>
    /// Ids displaced by another item during the current session, each stored once. StartChange
    /// clears the list.
    /// </summary>
    public List<string> AutoRemoveItemList = new List<string>();

    public class DefaultLayerClass
    {
        public string Layer { get; set; }
        public string Type { get; set; }
    }

    void Start()
    {
        AvatarSetItem = new Dictionary<Transform, string>();
        DefalutList = new List<UserStandResource.UserStandResourceData.DefaultClothing>();
        // The avatar type is chosen from the instantiated object's name. Female defaults exclude
        // clothing of type "2".
        if (transform.name == "female(Clone)")
        {
            AvatarType = AvatarManager.eBaseType.female;
            DefalutList = AvatarManager.instance.GetFemaleDefalut().FindAll(item => item.type != "2");
        }
        else
        {
            AvatarType = AvatarManager.eBaseType.male;
            DefalutList = AvatarManager.instance.GetMaleDefalut();
        }
    }

    public Dictionary<Transform, string> GetAll()
    {
        return AvatarSetItem;
    }

    public List<string> GetId()
    {
        List<string> IdList = new List<string>();
        foreach (KeyValuePair<Transform, string> item in AvatarSetItem)
        {
            IdList.Add(item.Value);
        }
        return IdList;
    }

    public bool CheckId(string id)
    {
        foreach (KeyValuePair<Transform, string> item in AvatarSetItem)
        {
            if (item.Value == id)
            {
                return true;
            }
        }
        return false;
    }

    public void CastOnAvatar(string Id, Transform Layer)
    {
        string wornId = null;
        foreach (KeyValuePair<Transform, string> item in AvatarSetItem)
        {
            if (item.Key == Layer)
            {
                wornId = item.Value;
            }
        }
        if (wornId != null)
        {
            // The displaced item is removed from every layer it occupies, not only from this one.
            CastOffAvatar(wornId);
            if (!DefaultFlg)
            {
                AutoRemoveItem(wornId);
            }
        }
        AvatarSetItem[Layer] = Id;
    }

    public bool CastOffAvatar(string Id)
    {
        List<Transform> wornLayers = new List<Transform>();
        foreach (KeyValuePair<Transform, string> item in AvatarSetItem)
        {
            if (item.Value == Id)
            {
                wornLayers.Add(item.Key);
            }
        }
        if (wornLayers.Count == 0)
        {
            return false;
        }
        // The layers' sprites are also cleared, so an item that spans several layers disappears
        // entirely.
        wornLayers.ForEach(layer =>
        {
            AvatarSetItem.Remove(layer);
            layer.GetComponent<SpriteRenderer>().sprite = null;
        });
        return true;
    }

    public Dictionary<string, string> MakeCopy()
    {
        Dictionary<string, string> CopySetItem = new Dictionary<string, string>();
        foreach (KeyValuePair<Transform, string> item in AvatarSetItem)
        {
            // Keying the copy by layer name lets CheckDefaultMain simulate a change without
            // touching the real layers or sprites.
            CopySetItem[item.Key.name] = item.Value;
        }
        return CopySetItem;
    }

    public bool CheckDefault(AvatarItemSpriteContainer avatarData, string Id, int type, Action EndAction = null)
    {
        bool flg = false;
        // Outside a change session this does nothing and returns false.
        if (!EndFlg)
        {
            flg = CheckDefaultMain(avatarData, Id, type, EndAction);
        }
        return flg;
    }

    private bool CheckDefaultMain(AvatarItemSpriteContainer avatarData, string Id, int type, Action EndAction = null)
    {
        bool returnFlg = false;
        Dictionary<string, string> CopySetItem = new Dictionary<string, string>();
        CopySetItem = MakeCopy();

        // Type 1 simulates putting Id on every layer listed in its data. Any other type simulates
        // taking Id off.
        if (type == 1)
        {
            foreach (AvatarItemSpriteContainer.AvatarItemData.ItemData item in avatarData.Sprites.itemData)
            {
                CopySetItem = CopyCastOnAvatar(Id, item.name, CopySetItem);
            }
        }
        else
        {
            foreach (AvatarItemSpriteContainer.AvatarItemData.ItemData item in avatarData.Sprites.itemData)
            {
                CopySetItem = CopyCastOffAvatar(Id, CopySetItem);
            }
        }

        DefalutList.ForEach(clothing =>
        {
            bool NullFlg = true;
            // A default clothing counts as missing when none of the layers recorded for its type
            // remain in the simulated copy. For example, if a top is removed and no layer of the
            // default top's type is left, the default top is put on for real.
            DefaultLayerList.FindAll(item=>item.Type == clothing.type).ForEach(defaultLayer=> {
                foreach (KeyValuePair<string, string> item in CopySetItem)
                {
                    if(item.Key == defaultLayer.Layer)
                    {
                        NullFlg = false;
                    }
                }
            });
            if (NullFlg)
            {
                DefaultFlg = true;
                // DefaultFlg is cleared in the completion callback. EndAction can run once for
                // each default that is applied.
                AvatarManager.instance.ChangeAvatar(clothing.id.ToString(), AvatarType, gameObject, () =>
                {
                    DefaultFlg = false;
                    if (EndAction != null) EndAction();
                });
                returnFlg = true;
            }
        });
        return returnFlg;
    }

    public Dictionary<string, string> CopyCastOnAvatar(string Id, string Layer, Dictionary<string, string> CopySetItem)
    {
        string wornId = null;
        foreach (KeyValuePair<string, string> item in CopySetItem)
        {
            if (item.Key == Layer)
            {
                wornId = item.Value;
            }
        }
        if (wornId != null)
        {
            CopySetItem = CopyCastOffAvatar(wornId, CopySetItem);
        }
        CopySetItem[Layer] = Id;
        return CopySetItem;
    }

    public Dictionary<string, string> CopyCastOffAvatar(string Id, Dictionary<string, string> CopySetItem)
    {
        List<string> wornLayers = new List<string>();
        foreach (KeyValuePair<string, string> item in CopySetItem)
        {
            if (item.Value == Id)
            {
                wornLayers.Add(item.Key);
            }
        }
        if (wornLayers.Count == 0)
        {
            return CopySetItem;
        }
        wornLayers.ForEach(layer =>
        {
            CopySetItem.Remove(layer);
        });
        return CopySetItem;
    }

    public IEnumerator GetDefaultList()
    {
        yield return null;

        DefalutList.ForEach(clothing =>
        {
            // Each default clothing's data bundle is loaded separately. Each completion records
            // its layers and increments DefaultCount, which StartChange polls.
            AssetBundleManager.instance.LoadAvatarData(clothing.id.ToString(), defaultData =>
            {
                foreach (AvatarItemSpriteContainer.AvatarItemData.ItemData item in defaultData.Sprites.itemData)
                {
                    DefaultLayerClass defaultLayer = new DefaultLayerClass();
                    defaultLayer.Layer = item.name;
                    defaultLayer.Type = clothing.type;
                    DefaultLayerList.Add(defaultLayer);
                }
                DefaultCount++;
            });
        });
    }

    public IEnumerator StartChange(Action EndAction = null)
    {
        AutoRemoveItemList.Clear();

        EndFlg = false;
        DefaultFlg = false;
        yield return null;

        Debug.Log(DefaultCount + " < " + DefalutList.Count);

        // The coroutine runs only while some default data is still missing. The loop then yields
        // frame by frame until every load has reported back.
        if (DefaultCount < DefalutList.Count)
        {
            StartCoroutine(GetDefaultList());

            while (DefaultCount < DefalutList.Count)
            {
                yield return null;
            }
        }

        if (EndAction != null) EndAction();
    }

    public void EndChange()
    {
        EndFlg = true;
        DefaultFlg = false;
    }

    public bool GetChangeFlg()
    {
        return EndFlg;
    }

    private void AutoRemoveItem(string Id)
    {
        if (AutoRemoveItemList.FindIndex(item => item == Id) == -1)
        {
            AutoRemoveItemList.Add(Id);
        }
    }
}
