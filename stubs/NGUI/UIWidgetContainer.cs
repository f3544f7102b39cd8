// Stand-in for NGUI (Tasharen's UI library for Unity): UIWidgetContainer, the base of scripts that hold widgets (grid, button, toggle, slider).
using UnityEngine;

public abstract class UIWidgetContainer : MonoBehaviour { }
