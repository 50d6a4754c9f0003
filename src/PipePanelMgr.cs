/*
 * Holds the panels given at construction and passes DoUpdate and DoClean to each of them in order.
 * GetPanel returns the first panel of the requested type, or null if there is none.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 面板 管理类
/// </summary>
public class PipePanelMgr:ManagerBase
{
    private List<WPanel> _panelList = new List<WPanel>();

    public PipePanelMgr(WScene scene, params WPanel[] panels) : base(scene)
    {
        foreach (WPanel panel in panels)
        {
            _panelList.Add(panel);
        }
    }

    public T GetPanel<T>() where T : WPanel
    {
        foreach (WPanel panel in _panelList)
        {
            // `is T` also matches subclasses of T, and the first match in construction order wins.
            if (panel is T)
            {
                return (T)panel;
            }
        }
        return null;
    }
    
    public override void DoUpdate()
    {
        foreach (WPanel panel in _panelList)
            panel.DoUpdate();
    }

    public override void DoClean()
    {
        foreach (WPanel panel in _panelList)
            panel.DoClean();
    }
}
