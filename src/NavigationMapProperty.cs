/*
 * Drives one map entry toggle in a navigation list. SetMapSettings binds the entry to a region
 * object and a scene, and marks it "You are here" when that scene is the active one. Turning the
 * toggle on (OnClickToggle) updates the region's title, background and Navigate button, whose
 * listener calls ActivatePortal. ActivatePortal spawns a portal in front of the player that
 * carries the target and additive scene ids. The region's NavigationRegionProperty holds the
 * shared state: the active portal, the title text and the button.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
public class NavigationMapProperty : MonoBehaviour
{
    [SerializeField] DestinationSettings destination;
    [SerializeField] GameObject regionParent;
    [SerializeField] TextMeshProUGUI mapTitleText;
    [SerializeField] TextMeshProUGUI statusText;
    [SerializeField] GameObject bgPanel;
    [SerializeField] GameObject portalPrefab;
    [SerializeField] Sprite youarehereSprite;
    [SerializeField] Sprite normalSprite;

    string sceneId;
    string additiveSceneID;
    
    public TextMeshProUGUI MapTitleText => mapTitleText;
    
    /// <summary>
    /// Must run before OnClickToggle, which reads regionParent, sceneId and additiveSceneID set
    /// here; the additive id defaults to null and is passed on unchanged.
    /// </summary>
    public void SetMapSettings(GameObject _regionParent, string _mapTitle, string _sceneId, string _additiveSceneID = null )
    {
        
        regionParent = _regionParent;
        mapTitleText.text = _mapTitle;
        sceneId = _sceneId;
        additiveSceneID = _additiveSceneID;
        regionParent.GetComponent<NavigationRegionProperty>().ChangeToggleTextColor();
        mapTitleText.color = IfInScene(sceneId) ? Color.black : Color.white;
        statusText.text = IfInScene(sceneId) ? "You are here" : "";
        gameObject.GetComponent<Image>().sprite = IfInScene(sceneId) ? youarehereSprite : normalSprite;
        bgPanel.SetActive(!IfInScene(sceneId));
        if(!GetComponent<Toggle>().isOn) {return;}
        
        SetRegionImage();
    }
    
    private bool IfInScene(string sceneName)
    {
        // Compares against the active scene's name, so sceneId must hold a scene name.
        if (sceneName == SceneManager.GetActiveScene().name)
            return true;
        return false;
    }
    
    private void ActivatePortal(List<string> nextSceneName)
    {
        Transform player = GameObject.FindGameObjectWithTag("Player").transform;

        // Camera forward with its vertical part removed, so the portal is placed 2 units ahead on
        // the horizontal plane wherever the camera is pitched.
        Vector3 spawnFlatDir = Camera.main.transform.forward;
        spawnFlatDir.y = 0f;
        spawnFlatDir.Normalize();

        Vector3 spawnPos = player.position + spawnFlatDir * 2f;
        spawnPos.y = player.position.y + 0.5f; 

        float floorHeight = spawnPos.y;
        // The ray starts 2.5 above the player and reaches 10 down, to 7.5 below the player,
        // ignoring triggers; on a miss the portal stays 0.5 above the player.
        if (Physics.Raycast(spawnPos + Vector3.up * 2f, Vector3.down, out RaycastHit hitFloor, 10f, Physics.AllLayers, QueryTriggerInteraction.Ignore))
        {
            floorHeight = hitFloor.point.y;
            spawnPos.y = floorHeight;
        }

        float bottomY = float.MaxValue;
        Quaternion rot = Quaternion.LookRotation(spawnFlatDir);
        // The region's previous portal is destroyed first, so repeated presses replace it rather
        // than stacking portals.
        Destroy(regionParent.GetComponent<NavigationRegionProperty>().ActivePortal);
        GameObject portalInstance = Instantiate(portalPrefab, spawnPos, rot);
        { 
            Collider[] colliders = portalInstance.GetComponentsInChildren<Collider>(); 
            // Renderers are used only when the prefab has no colliders at all, so a prefab whose
            // colliders are all disabled gets no height correction.
            if (colliders.Length > 0)
            {
                foreach (var col in colliders)
                    if (col.enabled)
                        if (col.bounds.min.y < bottomY)
                            bottomY = col.bounds.min.y;
            }
            else 
            {
                Renderer[] renderers = portalInstance.GetComponentsInChildren<Renderer>();
                foreach (var rend in renderers)
                    if (rend.enabled)
                        if (rend.bounds.min.y < bottomY)
                            bottomY = rend.bounds.min.y;
            }
            if (bottomY != float.MaxValue)
            {
                // Lifts the portal so its lowest point sits 0.02 above the floor; for example, a
                // floor at 0 and a collider bottom at -1 give an offset of 1.02.
                float offsetY = floorHeight - bottomY + .020f;
                portalInstance.transform.position += Vector3.up * offsetY;
            }
        }
        
        portalInstance.GetComponent<PortalNavigationController>().InstancePortal(10f, nextSceneName);
        regionParent.GetComponent<NavigationRegionProperty>().SetActivePortal(portalInstance);

    }
    public void OnClickToggle()
    {
        // Cleared on every toggle change, including turning off, so the shared button keeps only
        // the listener of the entry turned on last.
        regionParent.GetComponent<NavigationRegionProperty>().NavigateButton.onClick.RemoveAllListeners();
        
        if(!GetComponent<Toggle>().isOn) {return;}
        SetRegionImage();
        regionParent.GetComponent<NavigationRegionProperty>().SubRegionTitle.text = this.mapTitleText.text;
        regionParent.GetComponent<NavigationRegionProperty>().ChangeToggleTextColor();
        regionParent.GetComponent<NavigationRegionProperty>().NavigateButton.onClick.AddListener(() => ActivatePortal(new List<string>{sceneId, additiveSceneID}));
        regionParent.GetComponent<NavigationRegionProperty>().NavigateButton.interactable = !IfInScene(sceneId);
        Debug.Log("EXECUTED BUTTON " + sceneId);
    }

    private void SetRegionImage()
    {
        // sceneId must have an entry in destination, since Value is read without a check.
        DestinationInformation? destinationInfo = destination.DestinationInfo(sceneId);

        regionParent.GetComponent<NavigationRegionProperty>().SetRegionImage(destinationInfo.Value.destinationBackground);
    }

    
}
