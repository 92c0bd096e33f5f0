/*
 * Collects the UIUpgrade rows under this object. In Start, it binds each row to the selected
 * game's upgrade controller at that row's Index. After any purchase, it refreshes the gear total
 * and every row.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Norlera.Controller;

public class UIUpgrades : MonoBehaviour
{
    private List<UIUpgrade> m_UpgradeList = null;
    private UILabel m_LblTotal = null;

    void Awake()
    {
        m_UpgradeList = new List<UIUpgrade>();
        m_UpgradeList.AddRange(GetComponentsInChildren<UIUpgrade>());

        m_LblTotal = transform.FindChild("LblTotal").GetComponent<UILabel>();
    }

    void Start()
    {
        GameDataController data = DataController.Instance.GameData;
        Create(data.Upgrades(GameDataController.SelectedGame));
    }

    void Create(List<UpgradeController> controllers)
    {
        foreach (var upg in m_UpgradeList)
        {
            var i = upg.Index;
            // Index must fall within the controller list, or the list indexer throws
            // ArgumentOutOfRangeException.
            upg.Create(controllers[i]);
            upg.BuyEvent += UpdateState;
        }

        UpdateState();
    }

    public void UpdateState()
    {
        m_LblTotal.text = DataController.Instance.GameData.AccountGlobalController.Gears().ToString();
        foreach (var upg in m_UpgradeList)
        {
            upg.UpdateState();
        }
    }
}
