using UnityEngine;

public partial class CameraManager
{
    /// <summary>
    /// Keeps the view between the background's level borders. A level narrower than the view is
    /// centred in it.
    /// </summary>
    private void ApplyBorderOffset(ref Vector3 position)
    {
        var background = GameManager.Background;
        var halfWidth = Width / 2f;
        var left = background.LeftLevelBorder + halfWidth;
        var right = background.RightLevelBorder - halfWidth;

        if (left > right)
        {
            position.x = (background.LeftLevelBorder + background.RightLevelBorder) / 2f;
            return;
        }

        position.x = Mathf.Clamp(position.x, left, right);
    }
}
