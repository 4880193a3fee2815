/*
 * Holds a four-digit code, each digit from 2 to 9, generated on Awake. The first listener
 * notification replaces the code with its key and pushes that value to the interface.
 */
using System.Text;
using UnityEngine; using UnityEngine.UI;
using SolteTo;

[RequireComponent(typeof(UniqueName))]
public class CodeSource : MonoBehaviour
{
    [HideInInspector]
    public string Code;

    private InteractiveTriggerListener _listener;
    private bool _notified;

    private void Awake()
    {
        var builder = new StringBuilder();
        builder.Append(Random.Range(2, 10));
        builder.Append(Random.Range(2, 10));
        builder.Append(Random.Range(2, 10));
        builder.Append(Random.Range(2, 10));
        Code = builder.ToString();
        _listener = gameObject.InteractiveTriggerListener();
    }

    private void OnEnable()
    {
        _listener.Notified += OnNotified;
    }

    private void OnDisable()
    {
        _listener.Notified -= OnNotified;
    }

    private void OnNotified(int key, bool loaded)
    {
        // Only the first notification is used. The key's decimal text becomes the code, so key
        // 4725 gives "4725".
        if (_notified)return;

        _notified = true;
        Code = key.ToString();
        GameManager.Interface.SetCode(Code);
    }
}
