/*
 * Fills one row of the results panel for a single passenger: photo, name, profession and an alive
 * or dead marker. It adds a reward tile for money and another for an item, and each tile is drawn
 * as achieved or not depending on survival.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class PassangersResultEntry : MonoBehaviour
{
    #region Variables
    [SerializeField]
    private Image _photo;
    [SerializeField]
    private TextMeshProUGUI _name;
    [SerializeField]
    private TextMeshProUGUI _profession;
    [SerializeField, Space]
    private GameObject _statusDead;
    [SerializeField]
    private GameObject _statusAlive;

    [SerializeField, Space]
    private GameObject _rewardsPanel;
    [SerializeField]
    private GameObject _rewardGO;

    #endregion

    #region Public functions
    /// <summary>
    /// A passenger with a money reward and an item reward gets two tiles. One with neither gets
    /// none. A dead passenger's tiles still appear, with the unachieved background.
    /// </summary>
    public void SetPassangerEntry(PassangerInfo passanger, bool survived)
    {
        _photo.sprite = passanger.Photo;
        _name.text = passanger.Name;
        _profession.text = passanger.Profession;

        _statusAlive.SetActive(survived);
        _statusDead.SetActive(!survived);

        // Generamos la recompensa del NPC
        if (passanger.Reward.MoneyReward > 0)
            this.SpawnRewardGO().SetReward(survived, null, passanger.Reward.MoneyReward);

        // The money tile passes no icon, so PassangersResultReward labels it with "$". The item
        // tile passes an icon, so it is labelled with "X".
        if (passanger.Reward.Type != ItemType.None)
        {
            this.SpawnRewardGO().SetReward(survived, passanger.Reward.ItemImage, passanger.Reward.Amount);
        }
    }
    #endregion

    #region Private functions
    /// <summary>
    /// Creates a tile from the prefab under the rewards panel. Passing false to SetParent keeps the
    /// prefab's local layout values instead of its world position.
    /// </summary>
    private PassangersResultReward SpawnRewardGO()
    {
        GameObject rewardGO = Instantiate(_rewardGO);
        rewardGO.transform.SetParent(_rewardsPanel.transform, false);

        return rewardGO.GetComponent<PassangersResultReward>();
    }
    #endregion
}
