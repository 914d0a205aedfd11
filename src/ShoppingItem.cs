/*
 * Keeps one upgradeable store item in step with saved preferences, storing its cost text, slider
 * level, cost multiplier and duration under keys formed from itemName plus a suffix, the same keys
 * MenuManager's reset methods seed. OnEnable reloads these values each time the item is shown,
 * with the current UI values as defaults. BuyItemUsingCells spends cells, raises the level,
 * lengthens the duration and scales the cost, then saves it all back. Start finds the MenuManager
 * by tag so a failed purchase can show a popup.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShoppingItem : MonoBehaviour {

	public string itemName;
	public Text cost;
    public Slider currentLevel;
    public Text currentSeconds;

    private MenuManager menuManager;
    public int costMultiplier = 2;

    public void SaveShoppingItem() {

        PreviewLabs.PlayerPrefs.SetString(itemName + "Cost", cost.text);


        if (currentLevel != null) {
            PreviewLabs.PlayerPrefs.SetFloat(itemName + "Level", currentLevel.value);
        }
        PreviewLabs.PlayerPrefs.SetInt(itemName + "CostMultiplier", costMultiplier);
        PreviewLabs.PlayerPrefs.SetFloat(itemName + "Duration", float.Parse(currentSeconds.text));
		InGameMenu.Instance.saveWhenReady = true;
	}



	public void LoadShoppingItem() {


        // Cost is kept as a string because it holds the word Full once the item reaches its cap.
        cost.text = "" + PreviewLabs.PlayerPrefs.GetString(itemName + "Cost", cost.text);

        if (currentLevel != null) {
            currentLevel.value = PreviewLabs.PlayerPrefs.GetFloat(itemName + "Level", currentLevel.value);
        }
        costMultiplier = PreviewLabs.PlayerPrefs.GetInt(itemName + "CostMultiplier", costMultiplier);
        currentSeconds.text = "" + PreviewLabs.PlayerPrefs.GetFloat(itemName + "Duration", float.Parse(currentSeconds.text) );


	}

	public int GetCostMultiplier() {
		return costMultiplier;
	}


	public void SetCostMultiplier(int newCostMultiplier) {
		costMultiplier = newCostMultiplier; 
	}





    void Start()
    {
        menuManager = GameObject.FindGameObjectWithTag("MenuManager").GetComponent<MenuManager>(); 
    }

    /// <summary>
    /// Upgrades the item for cells up to level 7. After the cap is reached the cost becomes "Full",
    /// and there is nothing more to buy.
    /// </summary>
    public void BuyItemUsingCells()
    {
        // A maxed item stops here, before int.Parse would meet the non-numeric Full.
        if (cost.text == "Full")
            return;

        long collectedCells = PreviewLabs.PlayerPrefs.GetLong("PlayerCellsAmount");


		print( "buy failed" + collectedCells + " " + int.Parse(cost.text));
		if (collectedCells < int.Parse(cost.text ) ) {
			menuManager.AddPopupMessage ("You don't have enough Cells!", 3);
			print( "buy failed");
		}


        // The funds test is repeated so that a failed check above skips the purchase; an item
        // without a level slider is never bought here.
        if (currentLevel != null && currentLevel.value < 7 && collectedCells >= int.Parse(cost.text))
        {

            Score.SubtractCells(long.Parse(cost.text));

			// This tracks the number of upgrades we have boguht so far - it is important for an achievment!
			PreviewLabs.PlayerPrefs.SetLong(HashIDs.NumberOfUpgrades, PreviewLabs.PlayerPrefs.GetLong(HashIDs.NumberOfUpgrades, 0) + 1);
   
            currentLevel.value++;

            if( itemName != "Health") {
                currentSeconds.text = "" + (int.Parse(currentSeconds.text) + 2);
            } else if (itemName == "Health") {
                currentSeconds.text = "" + (int.Parse(currentSeconds.text) + 1);
            }

            Debug.Log("" + currentLevel.value);
            // Starting at level 1 with cost 200 and multiplier 2, the upgrades cost 200, 400, 800,
            // 1600, 3200 and 6400; the doubled 12800 reached at level 7 is replaced by Full.
            cost.text = "" + int.Parse(cost.text) * costMultiplier;

            if (currentLevel.value == 7) {
                cost.text = "Full";
                
            }

            SaveShoppingItem();


        }
    }

	public void BuyCharacter (int cost){



	}




	private void OnEnable () {
		LoadShoppingItem();


	}
}
