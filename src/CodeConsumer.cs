/*
 * Reads a code from a CodeSource, falling back to the first one found in the scene. In the editor,
 * it draws an icon and a yellow line to that source.
 */
using UnityEngine; using UnityEngine.UI;
using SolteTo;

public class CodeConsumer : MonoBehaviour
{
    public CodeSource CodeProvider;

    public string Code
    {
        get { return CodeProvider.Code; }
    }

    private void Awake()
    {
        // Only an unassigned provider is looked up, so an inspector link takes precedence. If none
        // is found, reading Code throws on the null provider.
        if (CodeProvider == null)
        {
            CodeProvider = FindObjectOfType<CodeSource>();
        }
    }

    private void OnDrawGizmos()
    {
        Gizmos.DrawIcon(transform.position, "!.png");
    }

    private void OnDrawGizmosSelected()
    {
        if (CodeProvider != null)
        {
            Gizmos.color = Color.yellow;
            Gizmos.DrawLine(transform.position, CodeProvider.transform.position);
        }
    }
}
