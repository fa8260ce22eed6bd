using UnityEngine;

/// <summary>
/// Компонент детской информации в топ панели
/// </summary>
public class TopPanelComponent : MonoBehaviour
{
    #region Fields
	public UIWidget baseWidget;
    #endregion

    /// <summary>
    /// Включить/отключить возможность нажатия на компонент топ панели
    /// </summary>
    public virtual void SetClickEnable(bool value)
    {

    }

    /// <summary>
    /// Включить компонент топ панели
    /// </summary>
    public virtual void Enable()
    {

    }

    /// <summary>
    /// Отключить компонент топ панели
    /// </summary>
    public virtual void Disable()
    {

    }
}
