/*
 * Switches a UI menu by reshaping the shown instance into another template from menuList instead
 * of replacing it. The first template is instantiated under the root scene's UIAnchor, or queued
 * until that scene reports it is initialized. Later switches pair children by name, sync
 * transforms, tags and components, clone missing children and destroy the rest. Then sibling order
 * is fixed, references are remapped from template objects to their live counterparts, and active
 * states are applied.
 */
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

public class MenuComparer : MonoBehaviour {
    public delegate void MenuLoadHandler();
    /// <summary>
    /// Raised when a menu is in place, both on first instantiation and after a switch.
    /// </summary>
    public static event MenuLoadHandler OnMenuLoaded;

    public delegate void MenuStartLoadHandler();
    /// <summary>
    /// Raised only before switching an existing menu, not on the first load.
    /// </summary>
    public static event MenuStartLoadHandler OnMenuStartLoad;

    /// <summary>
    /// Templates LoadPanel finds by exact GameObject name; the first match wins.
    /// </summary>
    public List<GameObject> menuList;
    public string rootSceneName = string.Empty;

    /// <summary>
    /// Static, like mParentOfMenu and mSceneToChild, so shared by all comparers and kept past any
    /// one of them; this is the live instance that switches edit in place.
    /// </summary>
    private static GameObject mCurrentMenu;
    private string mLastLoadedMenuName = string.Empty;
    private static GameObject mParentOfMenu = null;
    /// <summary>
    /// Template queued by LoadPanel while no anchor is known; consumed in OnRootScene.
    /// </summary>
    private static GameObject mSceneToChild = null;

    /// <summary>
    /// Subscribes before requesting the root scene, so OnRootScene can react when it initializes.
    /// </summary>
    private void Start() {
        PRIRATIX.StaticEvents.OnSceneInitialized += OnRootScene;

        if (!string.IsNullOrEmpty(rootSceneName))
        {
            PRIRATIX.SceneManager.Instance.LoadPanel(rootSceneName);
        }
    }

    public string GetLoadMenuName() {
        return mLastLoadedMenuName;
    }

    private void OnDestroy() {
        PRIRATIX.StaticEvents.OnSceneInitialized -= OnRootScene;
    }

    public GameObject GetMenuByName(string name) {
        foreach (GameObject menu in menuList) {
            if (menu.name == name) {
                return menu;
            }
        }
        return null;
    }

    /// <summary>
    /// An unknown name logs an error and changes nothing.
    /// </summary>
    public void LoadPanel(string name) {
        GameObject newMenu = GetMenuByName(name);
        if (newMenu == null) {
            Debug.LogError("MenuComparer LoadPanel cant find menu " + name);
            return;
        }

        if (mCurrentMenu != null) {

            if (OnMenuStartLoad != null)
                OnMenuStartLoad();

            mLastLoadedMenuName = name;

            // Cleared per switch, so only inventory visuals cloned in this switch keep their own
            // inventory.
            mComponentNowLoaded.Clear();
            TimerTester test = new TimerTester();
            test.Start();
            IndexesAndActives afterCheck = new IndexesAndActives();
            // CheckChanges edits the live tree now; sibling moves and activations are only queued
            // in afterCheck, and the old objects are returned for removal.
            List<GameObject> old = CheckChanges(mCurrentMenu, newMenu, afterCheck);
            DelayedUnload(old, delegate {

                // Indices are applied only after leftovers are destroyed, so they refer to the
                // final child list.
                foreach (IndexesAndActives.Reindex ri in afterCheck.toBeReindex) {
                    ri.obj.transform.SetSiblingIndex(ri.newIndex);
                }

                // Runs after reindexing because GetEqualGO finds live objects by sibling-index
                // path, which matches the template only once the order is fixed.
                FindMissingGOInComponents(mCurrentMenu, newMenu);
                test.Stop("MenuComparer LoadPanel");

                foreach (ActiveGO ag in afterCheck.toBeActive) {
                    ag.go.SetActive(ag.isActive);
                }
                if (OnMenuLoaded != null)
                    OnMenuLoaded();
            });
        } else {
            // First load: instantiate under the anchor if known, otherwise queue the template.
            mLastLoadedMenuName = name;

            if (mParentOfMenu != null)
            {
                mCurrentMenu = NGUITools.AddChild(mParentOfMenu, newMenu);
                if (OnMenuLoaded != null)
                    OnMenuLoaded();
            }
            else
            {
                mSceneToChild = newMenu;
            }
        }
    }

    /// <summary>
    /// Adds a component of comp2's type and copies its public writable properties and public fields
    /// via reflection, skipping any member that throws. Copied references still point at the
    /// template until CheckComponents remaps the supported field types.
    /// </summary>
    private void CopyComponent(GameObject obj, Component comp2) {
        if (comp2 == null || obj == null)
            return;
        
        Component comp = obj.AddComponent(comp2.GetType());
        if (comp == null)
            return;

        PropertyInfo[] props = comp.GetType().GetProperties();
        foreach (PropertyInfo prop in props) {
            if (prop.CanWrite) {
                try {
                    prop.SetValue(comp, prop.GetValue(comp2, null), null);
                } catch { }
            }
        }
        FieldInfo[] fieldInfos = comp.GetType().GetFields();
        foreach (FieldInfo fieldInfo in fieldInfos) {
            try {
                fieldInfo.SetValue(comp, fieldInfo.GetValue(comp2));
            } catch { }
        }
    }

    private List<Component> mComponentNowLoaded = new List<Component>();

    private bool CheckIsNowCreated(Component comp_found) {
        foreach (Component comp in mComponentNowLoaded) {
            if (comp_found == comp)
                return true;
        }
        return false;
    }


    /// <summary>
    /// Walks the live tree (obj) and the template (obj2) together, skipping subtrees rooted at an
    /// advInventoryItemVisual. Existing inventory visuals get the template's Inventory; ones cloned
    /// in this switch keep theirs. Children are paired by index, and if the child counts differ
    /// none are visited.
    /// </summary>
    private void FindMissingGOInComponents(GameObject obj, GameObject obj2) {
        if (CheckIfadvInventoryItemPlace(obj)) {
            return;
        }

        if (CheckIfadvInventoryVisual(obj)) {
            Adv.advInventoryVisual_Base comp_adv = obj.GetComponent<Adv.advInventoryVisual_Base>();
            Adv.advInventoryVisual_Base comp_adv2 = obj2.GetComponent<Adv.advInventoryVisual_Base>();
            if (!CheckIsNowCreated(comp_adv))
                comp_adv.SetNewInventory(comp_adv2.Inventory);
        }


        for (int i = obj.transform.childCount - 1; i >= 0; i--) {
            if (obj.transform.childCount != obj2.transform.childCount)
                continue;

            GameObject child_first = obj.transform.GetChild(i).gameObject;
            GameObject child_second = obj2.transform.GetChild(i).gameObject;

            CheckComponents(child_first, child_second);

            FindMissingGOInComponents(child_first, child_second);
        }
    }

    /// <summary>
    /// Pairs each template component with the old one of the same type and ordinal, copies in
    /// unpaired template components and destroys unpaired old ones; exception types are always
    /// kept. obj is inactive during the edit and reactivated if it was active.
    /// </summary>
    private void CompareComponents(GameObject obj, GameObject obj2) {
        Component[] objComponent = obj.GetComponents<Component>();
        Component[] objComponent2 = obj2.GetComponents<Component>();

        List<Component> toBeDestroyed = new List<Component>();
        toBeDestroyed.AddRange(objComponent);

        System.Type[] prevType = new System.Type[objComponent2.Length];
        int prevCount = 0;
        bool revertActive = obj.activeSelf;
        if (revertActive)
            obj.SetActive(false);


        foreach (Component comp in objComponent2) {
            bool compFind = false;
            int CountFountOfCurrentComp = 0;
            prevType[prevCount] = comp.GetType();

            foreach (Component comp2 in objComponent) {
                if (comp2.GetType() == comp.GetType()) {
                    if (CheckIsExeption(comp2)) {
                        compFind = true;
                        toBeDestroyed.Remove(comp2);
                        break;
                    }

                    CountFountOfCurrentComp++;
                    int compCounPrevType = 0;
                    // Counts template components of this type up to the current one; e.g. template
                    // [Transform, AudioSource, AudioSource] against old [Transform, AudioSource]:
                    // the first matches (1 == 1), the second finds no old one counting 2 and is
                    // copied in.
                    for (int p = prevCount; p >= 0; p--) {
                        if (prevType[p] == comp2.GetType()) {
                            compCounPrevType++;
                        }
                    }
                    if (CountFountOfCurrentComp == compCounPrevType) {
                        compFind = true;
                        toBeDestroyed.Remove(comp2);
                    }

                }
            }
            // Copies only when nothing was paired and obj has at least one component.
            if (((objComponent.Length == 0) || !compFind) && objComponent.Length > 0) {
                CopyComponent(obj, comp);
            }
            prevCount++;
        }

        foreach (Component comp in toBeDestroyed)
        {
            Object.DestroyImmediate(comp);
        }

        if (revertActive)
            obj.SetActive(true);
    }


    /// <summary>
    /// Ordinal among same-typed components before comIndex, scanning down to index 1; [Transform,
    /// A, B, A] with comIndex 3 gives 1.
    /// </summary>
    private int CalcOtherCompIndex(int comIndex, Component comp, Component[] compArray) {
        int res = 0;
        if (comIndex - 1 >= 0) {
            int res2 = 0;
            for (int i = comIndex - 1; i > 0; i--) {
                if (compArray[i].GetType() == comp.GetType())
                {
                    res2 ++;
                }
            }
            res = res2;
        }
        return res;
    }

    /// <summary>
    /// For each non-exception component, fields of type GameObject, UIRect.AnchorPoint or a direct
    /// MonoBehaviour subtype take the value at the same field position on the same-ordinal template
    /// component, mapped to the live object at the same path. Fields stay unchanged when that value
    /// is null or nothing maps. AnchorPoints keep their instance but get the mapped target and
    /// template offsets.
    /// </summary>
    private void CheckComponents(GameObject objRoot, GameObject obj2) {
        Component[] Components = objRoot.GetComponents<Component>();
        int compIndex = 0;
        foreach (Component comp in Components) {
            FieldInfo[] fieldInfos = comp.GetType().GetFields();
            if (fieldInfos.Length != 0 && !CheckIsExeption(comp)) {
                int FieldIndex = 0;
                foreach (FieldInfo fieldInfo in fieldInfos) {
                    if (fieldInfo.FieldType == typeof(UIRect.AnchorPoint) || fieldInfo.FieldType == typeof(GameObject) || fieldInfo.FieldType.BaseType == typeof(MonoBehaviour)) {
                        int fieldCompIndex = CalcOtherCompIndex(compIndex, comp, Components);
                        object other_fieldVal = GetOtherValue(obj2, comp.GetType(), fieldInfo.FieldType, fieldCompIndex, FieldIndex);
                        if (other_fieldVal != null) {
                            object found_fieldVal = null;
                            if (other_fieldVal is GameObject) {
                                found_fieldVal = GetEqualGO((GameObject)other_fieldVal);
                            } else if (other_fieldVal is MonoBehaviour) {
                                found_fieldVal = GetEqualGO(((MonoBehaviour)other_fieldVal).gameObject);
                            } else if (other_fieldVal is UIRect.AnchorPoint) {
                                found_fieldVal = GetEqualGO(((UIRect.AnchorPoint)other_fieldVal).target.gameObject);
                            }

                            if (found_fieldVal != null) {
                                if (other_fieldVal is MonoBehaviour) {
                                    found_fieldVal = ((GameObject)found_fieldVal).GetComponent(fieldInfo.FieldType);
                                    if (found_fieldVal != null) {
                                        fieldInfo.SetValue(comp, found_fieldVal);
                                    }
                                } else if (other_fieldVal is UIRect.AnchorPoint) {
                                    UIRect.AnchorPoint ap = ((UIRect.AnchorPoint)fieldInfo.GetValue(comp));
                                    ap.target = ((GameObject)found_fieldVal).transform;
                                    ap.absolute = ((UIRect.AnchorPoint)other_fieldVal).absolute;
                                    ap.relative = ((UIRect.AnchorPoint)other_fieldVal).relative;
                                    fieldInfo.SetValue(comp, ap);
                                } else {
                                    fieldInfo.SetValue(comp, found_fieldVal);
                                }
                            }
                        }
                    }
                    FieldIndex++;
                }
            }
            compIndex++;
        }
    }

    /// <summary>
    /// Returns null when the component or field is missing, the field type differs, or the value is
    /// null or points at a destroyed object; an ordinal beyond the component count falls back to 0.
    /// </summary>
    private object GetOtherValue(GameObject obj, System.Type compType, System.Type fieldType, int indexComp, int indexValue) {
        Component[] Components = obj.GetComponents(compType);
        int Countind = 0;
        int comCount = 0;
        if (indexComp > Components.Length) {
            indexComp = 0;
        }
        foreach (Component comp in Components) {
            if (comp.GetType() == compType) {
                if (CheckIsExeption(comp))
                    continue;

                if (comCount == indexComp) {
                    FieldInfo[] fieldInfos = comp.GetType().GetFields();
                    if (fieldInfos.Length == 0)
                        return null;

                    int fieldCount = 0;
                    foreach (FieldInfo fieldInfo in fieldInfos) {
                        if (fieldCount == indexValue) {

                            object val = fieldInfo.GetValue(comp);
                            if (fieldInfo.FieldType == fieldType && val != null) {

                                if (((val is GameObject && ((GameObject)val).gameObject == null || (val is MonoBehaviour && ((MonoBehaviour)val).gameObject == null || val is UIRect.AnchorPoint && ((UIRect.AnchorPoint)val).target == null)))) {
                                    return null;
                                } else {
                                    return val;
                                }
                            } else {
                                return null;
                            }
                        }
                        fieldCount++;
                    }
                }
                comCount++;
            }
            Countind++;
        }
        return null;
    }

    /// <summary>
    /// Same ordinal lookup, without exception filtering, returning the component.
    /// </summary>
    private object GetOtherValue(GameObject obj, System.Type compType, int indexComp) {
        Component[] Components = obj.GetComponents(compType);
        int Countind = 0;
        int comCount = 0;
        if (indexComp > Components.Length) {
            indexComp = 0;
        }
        foreach (Component comp in Components) {
            if (comp.GetType() == compType) {
                if (comCount == indexComp) {
                    return comp;
                }
                comCount++;
            }
            Countind++;
        }
        return null;
    }

    /// <summary>
    /// Replays the object's sibling-index path downward from mCurrentMenu's parent; a parentless
    /// object is returned as is.
    /// </summary>
    private GameObject GetEqualGO(GameObject obj) {
        if (obj == null)
            return null;
        if (obj.transform.parent == null) {
            return obj;
        }

        // GetLast follows next links to the topmost entry, where the walk down starts.
        IndexList indexes = GetIndexList(obj);
        IndexList lastParent = indexes.GetLast();

        return GetGOFromIndexLast(lastParent, mCurrentMenu.transform.parent.gameObject);
    }

    /// <summary>
    /// Takes one child per entry via prev links; null as soon as an index is out of range.
    /// </summary>
    private GameObject GetGOFromIndexLast(IndexList list, GameObject obj) {
        if (list.index >= obj.transform.childCount) {
            return null;
        }

        GameObject res = obj.transform.GetChild(list.index).gameObject;
        if (list.prev != null) {
            return GetGOFromIndexLast(list.prev, res);
        } else {
            return res;
        }
    }

    /// <summary>
    /// next points to the parent's entry, prev to the child's.
    /// </summary>
    private class IndexList
    {
        public IndexList next;
        public int index;
        public IndexList prev;

        public IndexList(int _index, IndexList _next, IndexList _prev) {
            next = _next;
            index = _index;
            prev = _prev;
        }

        public IndexList GetLast() {
            if (next != null) {
                return next.GetLast();
            }
            return this;
        }
    }

    /// <summary>
    /// Stops at a parentless object or an ancestor named like the live menu, which gives the first
    /// index.
    /// </summary>
    private IndexList GetIndexList(GameObject obj) {
        int ind = obj.transform.GetSiblingIndex();
        if (obj.transform.parent == null || mCurrentMenu.name == obj.name) {
            return new IndexList(ind, null, null);
        }

        IndexList parent = GetIndexList(obj.transform.parent.gameObject);
        IndexList newlist = new IndexList(ind, parent, null);
        parent.prev = newlist;
        return newlist;
    }


    struct ActiveGO {
        public GameObject go;
        public bool isActive;

        public ActiveGO(GameObject obj, bool active) {
            go = obj;
            isActive = active;
        }
    }

    /// <summary>
    /// Work queued by CheckChanges and applied after the old objects are destroyed.
    /// </summary>
    class IndexesAndActives {
        public List<ActiveGO> toBeActive = new List<ActiveGO>();

        public struct Reindex {
            public GameObject obj;
            public int newIndex;

            public Reindex(GameObject _obj, int indx) {
                obj = _obj;
                newIndex = indx;
            }
        }
        public List<Reindex> toBeReindex = new List<Reindex>();
    }

    /// <summary>
    /// Recursively aligns live obj's children with template obj2's and returns unmatched old
    /// objects at any depth. Matched children get the template's transform, tag and components;
    /// sibling moves and active changes are queued.
    /// </summary>
    private List<GameObject> CheckChanges(GameObject obj, GameObject obj2, IndexesAndActives actionsAfter) {
        List<GameObject> toBeDestroyed = new List<GameObject>();
        for (int k = obj.transform.childCount - 1; k >= 0; k--) {
            toBeDestroyed.Add(obj.transform.GetChild(k).gameObject);
        }
        for (int i = obj2.transform.childCount - 1; i >= 0; i--) {
            GameObject newComp = obj2.transform.GetChild(i).gameObject;
            
            GameObject currItem = null;
            bool IsInventorySlot = false;
            for (int j = obj.transform.childCount - 1; j >= 0; j--) {
                GameObject oldComp = obj.transform.GetChild(j).gameObject;
                if (oldComp.name == newComp.name && oldComp.GetType() == newComp.GetType()) {

                    if (oldComp.transform.GetSiblingIndex() != newComp.transform.GetSiblingIndex()) {
                        actionsAfter.toBeReindex.Add(new IndexesAndActives.Reindex(oldComp, newComp.transform.GetSiblingIndex()));
                    }

                    bool inChild = false;
                    // An inventory slot has an advInventoryVisual_Base on itself or any
                    // descendant; its transform, active state and components are left alone.
                    Adv.advInventoryVisual_Base[] advInv = GetadvInventoryVisual(newComp, out inChild);
                    if (advInv.Length > 0) {
                        IsInventorySlot = true;
                    }
                    //если объект - слот рюкзака, то не нужно пытаться сопоставить его, копируем из другой сцены потом, циклом в другом методе.
                    if (!IsInventorySlot)
                        CheckTransform(oldComp.transform, newComp.transform);

                    // Tags are synced even for inventory slots.
                    if (!oldComp.CompareTag(newComp.tag)) {
                        oldComp.tag = newComp.tag;
                    }
                    if (!IsInventorySlot && oldComp.activeSelf != newComp.activeSelf) {
                        actionsAfter.toBeActive.Add(new ActiveGO(oldComp, newComp.activeSelf));
                    }

                    if (!IsInventorySlot)
                        CompareComponents(oldComp, newComp);

                    // Visual only in descendants clears the flag so recursion still enters; on the
                    // child itself, its subtree is skipped.
                    if (inChild && IsInventorySlot)
                        IsInventorySlot = false;

                    toBeDestroyed.Remove(oldComp);
                    currItem = oldComp;
                    break;
                }
            }
            // Unmatched: clone, drop "(Clone)" so later name matching works, parent without
            // keeping world position.
            if (currItem == null) {
                int siblingIndexNewComp = newComp.transform.GetSiblingIndex();
                GameObject gObj = Object.Instantiate(newComp) as GameObject;
                gObj.name = gObj.name.Replace("(Clone)", string.Empty);
                gObj.transform.SetParent(obj.transform, false);

                actionsAfter.toBeReindex.Add(new IndexesAndActives.Reindex(gObj, siblingIndexNewComp));

                bool inChild = false;
                Adv.advInventoryVisual_Base[] advInv = GetadvInventoryVisual(gObj, out inChild);
                if ((advInv != null) && (advInv.Length > 0))
                {
                    mComponentNowLoaded.AddRange(advInv);
                }
            } else {
                //если объект - слот рюкзака, то не нужно пытаться сопоставить его, копируем из другой сцены потом, циклом в другом методе.
                if (!IsInventorySlot)
                    toBeDestroyed.AddRange(CheckChanges(currItem, newComp, actionsAfter));
            }
        }
        return toBeDestroyed;
    }

    delegate void del();
    /// <summary>
    /// Destroys each object immediately, then runs the callback in the same call.
    /// </summary>
    void DelayedUnload(List<GameObject> objs, del _del) {
        foreach (GameObject obj in objs) {
            Object.DestroyImmediate(obj);
        }
        _del();
    }

    bool CheckIfadvInventoryVisual(GameObject obj) {
        Adv.advInventoryVisual_Base comp = obj.GetComponent<Adv.advInventoryVisual_Base>();
        if (comp) {
            return true;
        }
        return false;
    }

    bool CheckIfadvInventoryItemPlace(GameObject obj) {
        Adv.advInventoryItemVisual comp = obj.GetComponent<Adv.advInventoryItemVisual>();
        if (comp) {
            return true;
        }
        return false;
    }

    /// <summary>
    /// inChild is false only when a visual sits on obj itself; with none found it stays true.
    /// </summary>
    Adv.advInventoryVisual_Base[] GetadvInventoryVisual(GameObject obj, out bool inChild) {
        Adv.advInventoryVisual_Base[] comp = obj.GetComponentsInChildren<Adv.advInventoryVisual_Base>(true);
        inChild = true;
        foreach (Adv.advInventoryVisual_Base adv in comp) {
            if (adv.gameObject == obj) {
                inChild = false;
                return comp;
            }
        }
        return comp;
    }

    /// <summary>
    /// Compares full type names, so subclasses are not exceptions.
    /// </summary>
    private bool CheckIsExeption(Component comp) {
        if (comp.GetType().ToString() == "UIPanel" || comp.GetType().ToString() == "UILabel" || comp.GetType().ToString() == "Localize" || comp.GetType().ToString() == "UISprite" || comp.GetType().ToString() == "UnityEngine.Transform")
            return true;
        else
            return false;
    }

    /// <summary>
    /// Local values are set after world ones, so the template's local position and rotation win.
    /// </summary>
    private void CheckTransform(Transform trans, Transform trans2) {
        UIWidget widget = trans.GetComponent<UIWidget>();
        UISprite sprite = trans.GetComponent<UISprite>();
        //если анкорнутый - не перезаписываем, так как он сам местоположение определит и его иначе не масштабировать
        if ((widget && widget.isAnchored) || (sprite && sprite.isAnchored))
            return;

        if (trans.position != trans2.position) {
            trans.position = trans2.position;
        }
        if (trans.localPosition != trans2.localPosition) {
            trans.localPosition = trans2.localPosition;
        }
        if (trans.rotation != trans2.rotation) {
            trans.rotation = trans2.rotation;
        }
        if (trans.localRotation != trans2.localRotation) {
            trans.localRotation = trans2.localRotation;
        }
        if (trans.localScale != trans2.localScale) {
            trans.localScale = trans2.localScale;
        }
    }

    /// <summary>
    /// For the root scene only: its first UIAnchor becomes the menu parent and a queued template is
    /// instantiated there; no anchor logs an error.
    /// </summary>
    private void OnRootScene(PRIRATIX.RootObject root)
    {
        if (root.name == rootSceneName)
        {
            UIAnchor anchor = root.transform.GetComponentInChildren<UIAnchor>();
            if (anchor)
            {
                mParentOfMenu = anchor.gameObject;
                if (mSceneToChild != null)
                {
                    mCurrentMenu = NGUITools.AddChild(mParentOfMenu, mSceneToChild);
                    mSceneToChild = null;

                    if (OnMenuLoaded != null) OnMenuLoaded();
                }
            }
            else
            {
                Debug.LogError("MenuComparer error get anchor");
            }
        }
    }
}
