// Stand-in for the CHi editor hierarchy plug-in (colours Unity's hierarchy window, not available
// here): an object lists conditions with the style its hierarchy row gets while each holds. There
// is no hierarchy window, so nothing shows them.
using System;
using System.Collections.Generic;
using UnityEngine;

public interface ICHi
{
    CHiCondition CHiThis();
}

public enum CHiIcon
{
    None,
    VR
}

public class CHiStyle
{
    private CHiIcon _icon;
    private Color _iconColor;
    private Color _background;
    private Color _foreground;

    public CHiStyle WithColoredIcon(CHiIcon icon, Color color)
    {
        _icon = icon;
        _iconColor = color;
        return this;
    }

    public CHiStyle WithBackground(Color color)
    {
        _background = color;
        return this;
    }

    public CHiStyle WithForeground(Color color)
    {
        _foreground = color;
        return this;
    }
}

public class CHiCondition
{
    private readonly List<KeyValuePair<Func<bool>, CHiStyle>> _styles = new List<KeyValuePair<Func<bool>, CHiStyle>>();

    public CHiCondition Add(Func<bool> condition, CHiStyle style)
    {
        _styles.Add(new KeyValuePair<Func<bool>, CHiStyle>(condition, style));
        return this;
    }
}
