using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class MessageBoxPopup : MonoBehaviour
{
    [SerializeField] List<MessageBoxPopupItem> items;
    [SerializeField] GameObject dontDestroyCanvas;
    public static MessageBoxPopup Instance { get; private set; }

    void Awake()
    {
        // A second popup, such as one from a reloaded scene, disables itself and leaves the first
        // as Instance.
        if(Instance)
        {
            gameObject.SetActive(false);
            return;
        }

        Instance = this;
        
        if(dontDestroyCanvas)
            DontDestroyOnLoad(dontDestroyCanvas);
    }

    public static MessageBoxPopupItem Show(string body, string title = "Notice")
    {
        // Reuses an inactive item; when every item is active, a copy of the first is created under
        // this popup and pooled with the others.
        var item = Instance.items.FirstOrDefault(x => !x.gameObject.activeSelf);
        if(item == null)
        {
            item = Instantiate(Instance.items.First(), Instance.transform);
            Instance.items.Add(item);
        }
        return item.Show(body, title);
    }

    public static void HideLoadingPopups()
    {
        var list = Instance.items.FindAll(x => x.IsLoadingPopup);
        list.ForEach(x => x.Close());
    }
}
