using System.Collections.Generic;
using Passangers;
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
    /// <summary>The passengers: their info assets (photo, reward; name and profession from the
    /// terms Passanger/&lt;asset&gt;Name|Profession), their prefabs (the object's name is the
    /// roster's key) and the stats popup that follows each one.</summary>
    public static partial class Assets
    {
        /// <summary>The passengers' prefabs: placed in the train on a road, and listed by the
        /// results panel that delivers them.</summary>
        public static List<PassangerController> PassengerPrefabs { get; } = new List<PassangerController>();

        private static void CreatePassengers()
        {
            PassengerPrefabs.Add(PassengerPrefab("Doctor", new PassangerReward { MoneyReward = 30, Type = ItemType.MedKit, Amount = 2 }, PassangerIdentity.Female));
            PassengerPrefabs.Add(PassengerPrefab("Mechanic", new PassangerReward { MoneyReward = 20, Type = ItemType.Food, Amount = 3 }, PassangerIdentity.Male));
            PassengerPrefabs.Add(PassengerPrefab("Teacher", new PassangerReward { MoneyReward = 25, Type = ItemType.PistolAmmo, Amount = 6 }, PassangerIdentity.Male));
            PassengerPrefabs.Add(PassengerPrefab("Nurse", new PassangerReward { MoneyReward = 25, Type = ItemType.MedKit, Amount = 1 }, PassangerIdentity.Female));
            PassengerPrefabs.Add(PassengerPrefab("Driver", new PassangerReward { MoneyReward = 20, Type = ItemType.Food, Amount = 2 }, PassangerIdentity.Male));
            PassengerPrefabs.Add(PassengerPrefab("Student", new PassangerReward { MoneyReward = 15, Type = ItemType.PistolAmmo, Amount = 4 }, PassangerIdentity.Female));
        }

        /// <summary>A passenger waiting in a level, looking as its prefab does (the same name):
        /// E boards them (PassangerToSeat, once) onto the roster.</summary>
        public static GameObject WaitingPassenger(string name, Transform parent, float x)
        {
            var go = Make.Go(name, parent, typeof(UniqueName));
            go.transform.position = new Vector3(x, 0f, 0f);
            Make.Renderer(go, name, "Middleground");
            var interactive = go.AddComponent<Interactive>();
            interactive.ReadyByDefault = true;
            interactive.InteractOnce = true;
            go.AddComponent<PassangerToSeat>().NotificationKey = interactive.DefaultNotificationKey;
            return go;
        }

        private static PassangerController PassengerPrefab(string name, PassangerReward reward, PassangerIdentity identity)
        {
            reward.ItemImage = Make.Sprite(reward.Type.ToString());
            var info = ScriptableObject.CreateInstance<PassangerInfo>();
            info.name = name;
            info.Set("_photo", Make.Sprite(name + " Photo")).Set("_reward", reward).Set("_identity", identity);

            var go = Make.Prefab(name);
            Make.Renderer(go, name, "Middleground");
            Make.Animator(go, Make.Controller(name, "Idle", "01", "Dead"));
            var passenger = go.AddComponent<PassangerController>();
            passenger.Info = info;
            go.GetComponent<PassangerDeadBodySearch>().Set("_bodySearchSound", Sound.Wrap(AudioClip.Create("Body Search", 1f)));
            // What the body gives when searched (PassangerDeadBodySearch notifies key 5).
            var body = go.GetComponent<Container>();
            body.Listener = true;
            body.ListenKey = 5;
            body.Items = new[] { new ItemEntry { Name = "Coins", Amount = 2 } };
            return passenger;
        }

        /// <summary>A passenger's stats over the head: the small panel (health and hunger bars,
        /// need icons) and the full one shown when selected (photo, name, profession, rewards).</summary>
        private static GameObject PassengerStatsPopupPrefab()
        {
            var go = CanvasPrefab("Passanger Stats Popup");
            var popup = Make.Ui("Popup", go.transform, typeof(UIFollow));
            var main = Make.Panel("Info Panel", popup.transform);
            var stats = Make.Panel("Stats Panel", popup.transform);
            CanvasGroup Stat(string name) => Make.Panel(name, stats.transform);
            var money = Make.Image("Money Reward", main.transform);
            var item = Make.Image("Item Reward", main.transform);
            go.AddComponent<PassangerStatsPopup>().Set("_follow", popup.GetComponent<UIFollow>()).Set("_canvas", go.GetComponent<Canvas>())
                .Set("_passengerPhoto", Make.Image("Photo", main.transform))
                .Set("_passengerName", Make.Label("Name", main.transform, ""))
                .Set("_passengerProfession", Make.Label("Profession", main.transform, ""))
                .Set("_healthBar", Make.Image("Health", stats.transform)).Set("_hungerBar", Make.Image("Hunger", stats.transform))
                .Set("_injuredImage", Make.Image("Injured", main.transform)).Set("_lungsImage", Make.Image("Lungs", main.transform))
                .Set("_hungerImage", Make.Image("Hungry", main.transform))
                .Set("_moneyReward", money).Set("_moneyRewardText", Make.Label("Money", money.transform, ""))
                .Set("_hiddenReward", Make.Image("Hidden Reward", main.transform))
                .Set("_itemReward", item).Set("_itemRewardImage", Make.Image("Item", item.transform))
                .Set("_itemRewardAmount", Make.Label("Amount", item.transform, ""))
                .Set("_statInjured", Stat("Stat Injured")).Set("_statLungs", Stat("Stat Lungs")).Set("_statFood", Stat("Stat Food"))
                .Set("_mainPanel", main).Set("_statsPanel", stats);
            return go;
        }
    }
}
