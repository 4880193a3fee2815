using System;
using System.Collections;
using System.Collections.Generic;
using Passangers;
using UnityEngine;

public partial class PassangersResultController
{
    /// <summary>
    /// Pause between two passenger entries appearing on the panel.
    /// </summary>
    private const float EntryDelay = 0.2f;

    /// <summary>
    /// The passengers (the prefabs the trains hold), found by the roster's key, their object's
    /// name: a station holds none of them, and one who died on the road is gone at any scene start.
    /// </summary>
    [SerializeField]
    private PassangerController[] _passangers;

    /// <summary>
    /// Delivers the roster at the station: the passengers leave it, survivors' rewards go into the
    /// inventory at once, then the texts are filled and one entry per passenger appears.
    /// </summary>
    private IEnumerator FillPanel()
    {
        // Delivered passengers leave the roster, dead ones too, so the next train starts with only
        // the passengers who board it.
        PassangerSaveState[] passangers = GameManager.Items.GetPassangers(true);

        var entries = new List<(PassangerInfo Info, bool Survived)>();
        int survived = 0;
        int money = 0;

        foreach (var passanger in passangers)
        {
            var controller = Array.Find(_passangers, p => p.name == passanger.Name);
            if (controller == null) continue;

            bool isAlive = !passanger.IsDead;
            if (isAlive)
            {
                survived++;
                money += PayReward(controller.Info.Reward);
            }

            entries.Add((controller.Info, isAlive));
        }

        // Rewards are paid before the entries appear, so stopping the panel early loses none.
        _stationName.text = GameManager.CurrentScene.StationName;
        _passangersAmount.text = survived.ToString();
        _moneyAmount.text = money.ToString();

        CheckPassengerAchievements(survived);

        foreach (var entry in entries)
        {
            GameObject entryGO = Instantiate(_passangerEntryGO);
            entryGO.transform.SetParent(_passangersContainer.transform, false);
            entryGO.GetComponent<PassangersResultEntry>().SetPassangerEntry(entry.Info, entry.Survived);

            yield return new WaitForSeconds(EntryDelay);
        }
    }

    /// <summary>
    /// Adds the money and the item of a reward to the inventory and returns the money paid.
    /// </summary>
    private int PayReward(PassangerReward reward)
    {
        if (reward.MoneyReward > 0)
            GameManager.Items.AddItem(ItemType.Money, reward.MoneyReward);

        if (reward.Type != ItemType.None)
            GameManager.Items.AddItem(reward.Type, reward.Amount);

        return reward.MoneyReward;
    }
}
