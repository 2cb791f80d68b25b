/*
 * Builds the upgrade shop from server data. Start asks UpgradesServer for the list. GotUpgrades,
 * the server's callback, destroys the old cells, creates an UpgradeCell for each server entry
 * whose clientID matches an asset, and configures it, which also announces each saved level. The
 * list is fetched again for a new player, on more cash, and when the first bumper is bought,
 * because bumper width is listed only once bumpers have a level. A prestige reset zeroes every
 * saved level, re-announces level 0 data and fetches again. Saved levels live in SaveDataManager
 * under the type name and are shared with UpgradeCell.
 */
using System.Collections.Generic;
using UnityEngine;
using Core.Utils;
using FalafelServerObjects;
using UnityEngine.UI;

public class Upgrades : Core.Utils.RequestBaseBehaviour, UpgradesServer.IDelegate
{
    [SerializeField]
    private UpgradeCell m_cellPrefab;
    [SerializeField]
    private ScriptableUpgrade[] m_upgrades;
    [SerializeField]
    private RectTransform m_contents;

    private List<UpgradeCell> m_cells = new List<UpgradeCell>();
    private ScrollRect m_scroll;

    private UpgradesServer m_server;
    private FalafelUpgrade[] m_falafelUpgrades;

    private const string BUMPER_WIDTH_CLIENT_ID = "bumper_width";
    private const string BUMPER_CLIENT_ID = "extra_bumper";

    protected override void Awake()
    {
        base.Awake();

        GameplayEvents.PrestigeReset += Reset;
        Evrario.Utils.EvrarioEvents.NewPlayer += HandleNewPlayer;
        GameplayEvents.UpgradePurchased += HandleUpgradePurchased;
        GameplayEvents.MoreCash += HandleMoreCash;
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        GameplayEvents.PrestigeReset -= Reset;
        Evrario.Utils.EvrarioEvents.NewPlayer -= HandleNewPlayer;
        GameplayEvents.UpgradePurchased -= HandleUpgradePurchased;
        GameplayEvents.MoreCash -= HandleMoreCash;
    }

    protected override void Start()
    {
        base.Start();
        m_scroll = GetComponent<ScrollRect>();
        m_server = new UpgradesServer(this);
        m_server.RequestUpgrades();
    }

    private void HandleNewPlayer(EvrarioObjects.Player player)
    {
        m_server.RequestUpgrades();
    }

    private void HandleMoreCash()
    {
        m_server.RequestUpgrades();
        // After fetching, the scroll goes back to the start, where affordable cells are placed.
        m_scroll.horizontalNormalizedPosition = 0f;
    }

    public ulong GetCost(ScriptableUpgrade.Type type, int level)
    {
        // This falls back to the first asset when no type matches; when several assets match, the
        // last one wins.
        ScriptableUpgrade scriptableUpgrade = m_upgrades[0];
        for (int i = 0; i < m_upgrades.Length; i++)
        {
            if (m_upgrades[i].type == type)
                scriptableUpgrade = m_upgrades[i];
        }
        for (int i = 0; i < m_falafelUpgrades.Length; i++)
        {
            // A level index past the end skips that entry. If nothing matches, the cost is 0,
            // which GotUpgrades counts as affordable.
            if (scriptableUpgrade.clientID == m_falafelUpgrades[i].clientID && level < m_falafelUpgrades[i].upgradeLevels.Length)
            {
				// This is the raw server price, without the prestige multiplier or rounding that
				// UpgradeCell applies to the price it shows.
				return (ulong) m_falafelUpgrades[i].upgradeLevels[level].cost;
			}
		}
		return 0;
    }

	public Vector3 GetPosition( ScriptableUpgrade.Type type)
    {
		for (int i = 0; i < m_cells.Count; i++)
		{
			if(m_cells[i].GetUpgradeType() == type)
			{
				return m_cells[i].GetButtonPosition();
			}
		}

		// Returns zero when no cell of that type exists, for example bumper width before any
		// bumper has been bought.
		return Vector3.zero;
	}

    private void Reset()
    {
        GameplayEvents.SendLevelUpEventEvent();
        // m_upgrades is read at the enum's index here, so it is expected to hold one asset per
        // type, in enum order.
        for (int i = 0; i < (int)ScriptableUpgrade.Type.NUM_OF; i++)
        {
            ScriptableUpgrade.Type type = (ScriptableUpgrade.Type)i;
            SaveDataManager.SetInt("upgrade_level_", type.ToString(), 0);

            for (int j = 0; j < m_falafelUpgrades.Length; j++)
            {
                if (m_upgrades[i].clientID == m_falafelUpgrades[j].clientID)
                    GameplayEvents.SendUpgradePurchasedEvent(m_upgrades[i].type, m_falafelUpgrades[j].upgradeLevels[0], 0);
            }
        }
        m_server.RequestUpgrades();
        // Bumpers are back to level 0, so the next bumper purchase must fetch the list again.
        GameplayEvents.UpgradePurchased -= HandleUpgradePurchased;
        GameplayEvents.UpgradePurchased += HandleUpgradePurchased;
    }

    private void HandleUpgradePurchased(ScriptableUpgrade.Type type, FalafelUpgrade.UpgradeLevel upgrade, int level)
    {
        // The first bumper purchase (one-based level 2) makes the bumper-width upgrade available, so the list is fetched
        // again; after that this handler unsubscribes until a prestige reset.
        if (type == ScriptableUpgrade.Type.BUMPER && level == 2)
        {
            GameplayEvents.UpgradePurchased -= HandleUpgradePurchased;
            m_server.RequestUpgrades();
        }
    }

    public int GetTotalLevels()
    {
        int count = 0;
        for (int i = 0; i < (int)ScriptableUpgrade.Type.NUM_OF; i++)
        {
            // Example: saved indices of 2, 0 and 3 sum to 5.
            count += SaveDataManager.GetInt("upgrade_level_", ((ScriptableUpgrade.Type)i).ToString(), 0);
        }
        return count;
    }

    // Server Methods

    public void GotUpgrades(FalafelUpgrade[] upgrades, bool cached)
    {
        // With no earlier list, the result is treated as fresh, so the updated-upgrades event
        // fires on the first load.
        if (m_falafelUpgrades == null)
            cached = false;

        for (int i = 0; i < m_cells.Count; i++)
        {
            Destroy(m_cells[i].gameObject);
        }
        m_cells.Clear();
        m_falafelUpgrades = upgrades;

        List<UpgradeCell> cellsOffScreen = new List<UpgradeCell>();

        ulong cash = Core.Utils.MonoSingleton<Kitty>.Instance.GetCashAmount();
        for (int i = 0; i < upgrades.Length; i++)
        {
            if (upgrades[i].clientID == BUMPER_WIDTH_CLIENT_ID)
            {
                int bumperLevel = SaveDataManager.GetInt("upgrade_level_", ScriptableUpgrade.Type.BUMPER.ToString(), 0);
                // Bumper width is left out until at least one bumper has been bought.
                if (bumperLevel == 0)
                    continue;
            }

            for (int j = 0; j < m_upgrades.Length; j++)
            {
                if (m_upgrades[j].clientID == upgrades[i].clientID)
                {
                    int level = SaveDataManager.GetInt("upgrade_level_", m_upgrades[j].type.ToString(), 0);
                    UpgradeCell cell = null;

                    // The price of the next level decides where the cell is first placed.
                    ulong cost = GetCost(m_upgrades[j].type, level + 1);
                    if (cost <= cash)
                        cell = Instantiate(m_cellPrefab, m_contents, false);
                    else
                    {
                        // Unaffordable cells wait under this object and are moved into the content
                        // after the loop, so affordable cells come first.
                        cell = Instantiate(m_cellPrefab, transform, false);
                        cellsOffScreen.Add(cell);
                    }
                    m_cells.Add(cell);

                    cell.Configure(m_upgrades[j], upgrades[i]);
                }
            }
        }

        for (int i = 0; i < cellsOffScreen.Count; i++)
        {
            // SetParent appends each cell as the last child, which keeps the unaffordable cells in
            // their relative order.
            cellsOffScreen[i].transform.SetParent(m_contents, false);
        }

        // Cached answers skip the event that tells every cell to redraw.
        if (!cached)
            GameplayEvents.SendUpdatedUpgradesEvent();
    }
}
