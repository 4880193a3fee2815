/*
 * Tuning asset for passenger chatter timing and stats. The tooltips describe the dialog and
 * message delays: delay between dialogs, delay between messages, message display time, extra time
 * per letter, how long a shout shows, and the wait after a shout.
 */
using UnityEngine;

public class PassangersSettings : ScriptableObject 
{
    [Tooltip("Задержка между диалогами")]
    public float SequenceDelay = 5;
    [Tooltip("Задержка между сообщениями")]
    public float SubMessgesDelay = 1;
    [Tooltip("Как долго держится сообщение")]
    public float MessageDefaultDelay = 2;
    [Tooltip("Добавляет времени к MessageDefaultDelay в зависимости от количества букв в сообщении")]
    public float PerLetterDelay = 0.1f;
    [Tooltip("Как долго показывается выкрик")]
    public float RandomMessageStayTime = 5;
    [Tooltip("Как долго ждать после выкрика перед диалогами")]
    public float WaitAfterRandom = 5;

    /// <summary>
    /// Rates are per second; PassangerRequirementsSystem multiplies them by its 0.2 s tick and by
    /// StatsDecreaseRaito.
    /// </summary>
    [Separator("Passangers Stats")]
    public float HungerRate = 0.7f;

    [Space]

    public float HungerDamageRate = 1.2f;
    public float InjuryDamageRate = 1.2f;
    public float ChokeDamageRate = 0.6f;

    [Space]

    public int FoodAdd = 40;
    public int MedkitAdd = 100;

    [Space]

    public int MaxHunger = 100;
    /// <summary>
    /// MaxHealth 120 is above the popup's 100 scale, so health over 100 shows as a full bar.
    /// </summary>
    public int MaxHealth = 120;
}
