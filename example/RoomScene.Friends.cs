/*
 * Wires the tablet's friends app onto room.FriendsApp. Three toggles select among three paged
 * lists, each a FriendUIDataControllerBase subclass built by FriendList. The FriendPanelController
 * also receives a hidden profile card and a hidden loader. The list-entry and page-dot templates
 * are made once as prefab objects and shared by all three lists. Card builds the detail card used
 * by each list and by the profile, and Buttons packs the profile's action buttons into
 * FriendButtonControl values.
 */
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using static Example.Build;
using ButtonSet = ViewPlayerProfileUIController.FriendButtonControl;

namespace Example
{
    public static partial class Scenes
    {
        /// <summary>The tablet's friends app: three paged lists with a detail card and actions, the loader and the player profile card.</summary>
        static partial void RoomFriends(RoomContext room)
        {
            var app = room.FriendsApp;
            var panel = app.AddComponent<FriendPanelController>();
            var toggles = Panel("Toggles", app.transform).transform;
            // Only the friends toggle starts on, matching the friends list being the only list
            // panel created active.
            Set(panel, "viewFriendsToggle", Toggle("FriendsToggle", toggles, "Friends", true));
            Set(panel, "incomingRequestToggle", Toggle("IncomingToggle", toggles, "Incoming"));
            Set(panel, "outgoingRequestToggle", Toggle("OutgoingToggle", toggles, "Outgoing"));
            var entry = FriendEntryPrefab();
            var dot = UiPrefab("Dot", null);
            dot.AddComponent<Image>();
            // The trailing arguments are label and field pairs: here MessageButton goes to
            // sendMessageButton and RemoveButton to removeFriendButton. The outgoing list passes
            // none.
            Set(panel, "viewFriendsPanel", FriendList<ShowFriendsUIDataController>(app, "FriendsPanel", true, entry, dot, "Message", "sendMessageButton", "Remove", "removeFriendButton"));
            Set(panel, "incomingRequestPanel", FriendList<IncomingFriendsUIDataController>(app, "IncomingPanel", false, entry, dot, "Accept", "acceptButton", "Reject", "rejectButton"));
            Set(panel, "outgoingRequestPanel", FriendList<OutgoingFriendsUIDataController>(app, "OutgoingPanel", false, entry, dot));

            // The profile starts hidden and gets two button sets on their own hidden panels: Add
            // for before a friendship, and Remove and Message for after it.
            var profile = Panel("Profile", app.transform, false).AddComponent<ViewPlayerProfileUIController>();
            Set(profile, "activeFriendDataProperty", Card(profile.transform));
            Set(profile, "preFriendButtonControl", Buttons(profile.transform, "AddButtons", "Add"));
            Set(profile, "postFriendButtonControl", Buttons(profile.transform, "FriendButtons", "Remove", "Message"));
            Set(panel, "viewPlayerProfileUIController", profile);

            // The loader starts hidden; its Spinner and Message children are what the loader
            // component receives.
            var loader = Panel("Loader", app.transform, false).AddComponent<LoaderUIProperty>();
            Set(loader, "loaderIcon", Panel("Spinner", loader.transform));
            Set(loader, "notificationText", Text("Message", loader.transform));
            Set(panel, "loaderUIProperty", loader);
        }

        /// <summary>A list panel: page content, page dots, previous/next, the detail card and its action buttons (label, field).</summary>
        static GameObject FriendList<T>(GameObject app, string name, bool active, GameObject entry, GameObject dot, params string[] actions)
            where T : FriendUIDataControllerBase
        {
            var go = Panel(name, app.transform, active);
            var list = go.AddComponent<T>();
            Set(list, "friendPageContent", Panel("Page", go.transform).transform);
            Set(list, "friendDataPrefab", entry);
            Set(list, "pageIndicatorContent", Panel("Pages", go.transform).transform);
            Set(list, "pageIndicatorPrefab", dot);
            Set(list, "previousButton", Button("PreviousButton", go.transform, "<"));
            Set(list, "nextButton", Button("NextButton", go.transform, ">"));
            Set(list, "activeFriendDataProperty", Card(go.transform));
            var controls = Panel("Actions", go.transform);
            Set(list, "buttonControls", controls.AddComponent<CanvasGroup>());
            // Steps by two over the pairs. With no actions the loop is skipped and the Actions
            // panel stays empty; an odd count would make actions[i + 1] read past the end of the
            // array.
            for (int i = 0; i < actions.Length; i += 2)
                Set(list, actions[i + 1], Button(actions[i] + "Button", controls.transform, actions[i]));
            return go;
        }

        /// <summary>The detail card: picture and name panels that show only while it holds someone.</summary>
        static DisplayFriendDataProperty Card(Transform parent)
        {
            var card = Panel("Card", parent).AddComponent<DisplayFriendDataProperty>();
            var avatar = Panel("Avatar", card.transform, false);
            var detail = Panel("Detail", card.transform, false);
            Set(card, "avatarPanel", avatar);
            Set(card, "detailPanel", detail);
            Set(card, "profileImage", avatar.AddComponent<Image>());
            Set(card, "userNameText", Text("Name", detail.transform));
            return card;
        }

        /// <summary>
        /// Builds a hidden panel named after the set. It returns a FriendButtonControl whose
        /// buttonControls is that panel and whose subButtons holds one button per label in label
        /// order; for example, Remove and Message give RemoveButton and then MessageButton.
        /// </summary>
        static ButtonSet Buttons(Transform parent, string name, params string[] labels)
        {
            var set = Panel(name, parent, false);
            return Data<ButtonSet>("buttonControls", set, "subButtons", Data<ViewPlayerProfileUIController.SubButtons>(
                "friendButton", labels.Select(label => Button(label + "Button", set.transform, label)).ToArray()));
        }

        /// <summary>One list entry (a prefab asset): a button with the picture and the name.</summary>
        static GameObject FriendEntryPrefab()
        {
            // Made with UiPrefab rather than Panel so the entry is a template, handed to each list
            // as friendDataPrefab; the root Image and Button make the whole row clickable.
            var root = UiPrefab("FriendEntry", null);
            root.AddComponent<Image>();
            root.AddComponent<Button>();
            var entry = root.AddComponent<SelectableFriendDataProperty>();
            Set(entry, "profileImage", UiPrefab("Picture", root).AddComponent<Image>());
            Set(entry, "userNameText", UiPrefab("Name", root).AddComponent<TextMeshProUGUI>());
            return root;
        }

    }
}
