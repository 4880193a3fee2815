/*
 * Builds the console's chat, crafting and map pages onto given page transforms. Each method adds
 * its console component to the page's own object and fills its private fields by name through Set.
 * Chat makes the contact button before the contact's page, so the page component can be stored in
 * contact.ChatPage before its option buttons and texts are assigned. Craft lays out three
 * ingredient rows, though its one recipe uses only the first. Map gives each station a button and
 * a road node at the same local x.
 */
using UnityEngine;
using UnityEngine.UI;
using UiEvent = UnityEngine.EventSystems.EventTriggerType;

namespace Host
{
    /// <summary>
    /// The train console's chat, code and map pages, as the console's prefab would hold them: the
    /// chat's contact list with one contact (the dispatcher, contact 0 of the ConsoleDialog terms,
    /// whose name term ends in "/01" as its save key "ChatContact01" needs) and its page with two
    /// options; the crafting page with one recipe (a medkit from two food); the map with the
    /// stations 1 and 3, the road between them and the train's mark.
    /// </summary>
    public static class ConsolePages
    {
        public static void Chat(Transform page)
        {
            var chat = page.gameObject.AddComponent<TrainConsoleChat>();
            // Each message template is a prefab with a RectTransform and a TextMeshProUGUI; In and
            // Out, Short and Long name the four bubble kinds, and the offline box is a fifth
            // template.
            GameObject Bubble(string name)
            {
                return Make.Prefab(name, typeof(RectTransform), typeof(TMPro.TextMeshProUGUI));
            }
            chat.InShort = Bubble("In Short");
            chat.InLong = Bubble("In Long");
            chat.OutShort = Bubble("Out Short");
            chat.OutLong = Bubble("Out Long");
            chat.OfflineBox = Bubble("Offline Box");
            chat.OnlineStatusColor = Color.green;
            chat.OfflineStatusColor = new Color(0.5f, 0.5f, 0.5f);
            chat.ContactEnabledColor = Color.white;
            chat.ContactDisabledColor = new Color(0.5f, 0.5f, 0.5f);
            chat.NoConnectionColor = Color.red;
            chat.NewMessageSound = Sound.Wrap(AudioClip.Create("New Message", 0.5f));
            chat.OfflineSound = Sound.Wrap(AudioClip.Create("Contact Offline", 0.5f));
            chat.OnlineStatusTerm = "TrainConsole/Online";
            chat.OfflineStatusTerm = "TrainConsole/Offline";

            // The same term is given to the contact button and to its page, so both show the same
            // name.
            const string name = "TrainConsole/Contacts/01";
            var list = Make.Panel("Contacts", page);
            var contact = Make.Button("Dispatcher", list.transform, "").gameObject.AddComponent<TrainConsoleChatContact>();
            // The button's name text is the first TextMeshProUGUI found under the button, so it
            // depends on what Make.Button puts inside it.
            contact.Set("_statusPoint", Make.Image("Status Point", contact.transform)).Set("_statusText", Make.Label("Status", contact.transform, ""))
                .Set("_contactNameText", contact.GetComponentInChildren<TMPro.TextMeshProUGUI>()).Set("_nameTerm", name);

            var contactPage = Make.Panel("Dispatcher Page", page);
            // The dispatcher's page is made with its canvas state switched off.
            MyUI.SetCanvasState(contactPage, false);
            var messages = Make.Ui("Messages", contactPage.transform, typeof(ScrollRect));
            var variants = Make.Panel("Options", contactPage.transform);
            var first = Make.Button("Option 1", variants.transform, "");
            var second = Make.Button("Option 2", variants.transform, "");
            // Set returns the component it is called on, so this chain ends on the
            // TrainConsoleChatPage, which is stored in ChatPage before the lines below fill in its
            // option fields.
            contact.ChatPage = contactPage.gameObject.AddComponent<TrainConsoleChatPage>().Set("_scrollpeRect", messages.GetComponent<ScrollRect>())
                .Set("_messagesParent", Make.Ui("Content", messages.transform).transform)
                .Set("_onlineStatusPoint", Make.Image("Status Point", contactPage.transform))
                .Set("_contactNameText", Make.Label("Contact", contactPage.transform, "")).Set("_contactNameTerm", name);
            contact.ChatPage.VariantsPanel = variants;
            contact.ChatPage.FirstVariant = first;
            contact.ChatPage.FirstVariantText = first.GetComponentInChildren<TMPro.TextMeshProUGUI>();
            contact.ChatPage.SecondVariant = second;
            contact.ChatPage.SecondVariantText = second.GetComponentInChildren<TMPro.TextMeshProUGUI>();
            chat.Set("_contactList", list);
            // The default active element is the message scroll view, not one of the option
            // buttons.
            chat.DefaultActiveButton = messages;
        }

        public static void Craft(Transform page)
        {
            var craft = page.gameObject.AddComponent<TrainConsoleCraft>();
            var recipes = Make.Panel("Recipes", page);
            var recipe = Make.Panel("Recipe", page);
            // Three rows per column; at i = 0 the labels are "Ingredient 1", "Required 1" and
            // "Carried 1". The medkit recipe sets only the first ingredient (two food), which
            // leaves the other two rows unused.
            var names = new TMPro.TextMeshProUGUI[3];
            var required = new TMPro.TextMeshProUGUI[3];
            var have = new TMPro.TextMeshProUGUI[3];
            for (var i = 0; i < 3; i++)
            {
                names[i] = Make.Label("Ingredient " + (i + 1), recipe.transform, "");
                required[i] = Make.Label("Required " + (i + 1), recipe.transform, "");
                have[i] = Make.Label("Carried " + (i + 1), recipe.transform, "");
            }
            var button = Make.Button("Craft", recipe.transform, "Craft");
            // Pointer down, pointer up and submit each go to their own craft method, named as a
            // string, through event triggers rather than the button's click.
            Make.Trigger(button, UiEvent.PointerDown, craft, "OnCraftButtonPointerDown");
            Make.Trigger(button, UiEvent.PointerUp, craft, "OnCraftButtonPointerReleased");
            Make.Trigger(button, UiEvent.Submit, craft, "OnCraftButtonSubmit");
            Make.Button("Back to Recipes", recipe.transform, "Back", craft, "BackButtonClicked");
            var medkit = new TrainConsoleCraftItem
            {
                ItemIcon = Make.Sprite("Medkit"), CraftedItem = ItemType.MedKit, CanCraftSince = 1,
                SoudOnCraft = Sound.Wrap(AudioClip.Create("Craft", 1f)),
                FirstIngraient = ItemType.Food, FirstIngradientRequired = 2
            };
            // The colour fields decide how amounts are tinted: white when valid, red when not.
            craft.Set("_itemSelectionPage", recipes).Set("_craftPage", recipe).Set("_itemPreview", Make.Image("Preview", recipe.transform))
                .Set("_amountInInventoryText", Make.Label("In Inventory", recipe.transform, "")).Set("_ingradientNames", names)
                .Set("_ingradientRequiredAmounts", required).Set("_ingradientsInInventory", have)
                .Set("_craftButton", button).Set("_craftButtonMarkImage", Make.Image("Craft Mark", button.transform))
                .Set("_craftButtonText", button.GetComponentInChildren<TMPro.TextMeshProUGUI>())
                .Set("_textVelid", Color.white).Set("_textInvalid", Color.red)
                .Set("_buttons", new[] { Make.Button("Medkit", recipes.transform, "Medkit", craft, "ItemClicked", 0) })
                .Set("_recepies", new[] { medkit });
        }

        public static void Map(Transform page)
        {
            var map = page.gameObject.AddComponent<TrainConsoleMap>();
            var view = Make.Panel("Map View", page);
            var roads = Make.Ui("Roads", view.transform).transform;
            var stations = Make.Ui("Stations", view.transform).transform;
            // The road image is named after the two stations it joins, 1 and 3.
            var road = Make.Image("1-3", roads).transform;
            // Station 1 sits at x -100 and station 3 at x 100. Each gets a button labelled "A0"
            // plus its number (for example "A01") under the stations holder, and a node at the
            // same local x under the road.
            foreach (var (station, x) in new[] { ("1", -100f), ("3", 100f) })
            {
                Make.Button(station, stations, "A0" + station).transform.localPosition = new Vector3(x, 0f, 0f);
                Make.Ui("Node " + station, road).transform.localPosition = new Vector3(x, 0f, 0f);
            }
            var info = Make.Panel("Station Info", page);
            // The station info page has its own Back button, which calls BackClicked on the map.
            Make.Button("Back to Map", info.transform, "Back", map, "BackClicked");
            // The position mark, the train's mark, is a child of the map view, so it is drawn with
            // the roads and stations rather than on the info page.
            map.Set("_mapPage", view).Set("_textPage", info).Set("_textPageHeader", Make.Label("Title", info.transform, ""))
                .Set("_textPageText", Make.Label("Text", info.transform, "")).Set("_roadsParent", roads).Set("_buttonsParent", stations)
                .Set("_positionMark", Make.Image("Position Mark", view.transform).transform);
        }
    }
}
