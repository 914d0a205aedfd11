using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Lays out itemCount rows from the friend lists on start. Every list must hold at least itemCount
/// entries, or the indexing throws.
/// </summary>
public class ScrollableList : MonoBehaviour
{
	public GameObject itemPrefab;
    public List<string> friendName;
    public List<Texture> friendProfilePicture;
    public List<string> friendScore;
    public List<string> friendRank;
    public List<string> friendId;

	/// <summary>
	/// columnCount must be greater than 0, since it is used as a divisor.
	/// </summary>
	public int itemCount = 10;
	public int columnCount = 1;

	void Start()
	{			
		RectTransform rowRectTransform = itemPrefab.GetComponent<RectTransform>();
		RectTransform containerRectTransform = gameObject.GetComponent<RectTransform>();				
		
		// Visible part of the scroll view
        float scrollViewYCoordinate = containerRectTransform.localPosition.y;
		
		float width = containerRectTransform.rect.width / columnCount; 
		float ratio = width / rowRectTransform.rect.width;		
		float height = rowRectTransform.rect.height * ratio;		

		// How many elements can we instanate by column
		int rowCount = itemCount / columnCount;

		// Early out (e.g. no items to be rendered)
		if (itemCount <= 0)
			return;

		// A last row that is not full still counts
		if (itemCount % columnCount > 0)
			rowCount++;

		// Updating content size		
		float scrollHeight = height * rowCount;						
		// Sizes the content symmetrically around its centre to the total row height.
		containerRectTransform.offsetMin = new Vector2 (containerRectTransform.offsetMin.x, -scrollHeight / 2);
		containerRectTransform.offsetMax = new Vector2 (containerRectTransform.offsetMax.x, scrollHeight / 2);
		
		// Spawing items
		int j = 0;
		for (int i = 0; i < itemCount; i++)
		{
			// Reset horizontal placement, when getting to the end of the container (new line)
			if (i % columnCount == 0) 
				j++;
			
			// Create the object
			GameObject go = Instantiate(itemPrefab);	
			
			// Give it a name
			go.SetActive(true);
			go.name = gameObject.name + " item at (" + i + "," + j + ")";
			
			// Place it in the hierarchy
			go.transform.parent = gameObject.transform;

            go.GetComponent<HighScoreUIItem>().friendName.text = friendName[i];
            go.GetComponent<HighScoreUIItem>().friendScore.text = friendScore[i];
            go.GetComponent<HighScoreUIItem>().friendRank.text = friendRank[i];
            go.GetComponent<HighScoreUIItem>().friendId = friendId[i];
            go.GetComponent<HighScoreUIItem>().friendProfilePicture.texture = friendProfilePicture[i];
		   
			
			// Adjust its scale (seems to be lost when instanciating)
			RectTransform rowTransform = go.GetComponent<RectTransform>();
			
			// Get placement
			float x = -containerRectTransform.rect.width / 2 + width * (i % columnCount);
			float y = containerRectTransform.rect.height / 2 - height * j;
			
			// Set it 
			rowTransform.offsetMin = new Vector2(x, y);

			// Compute the upper right corner
			x = rowTransform.offsetMin.x + width;
			y = rowTransform.offsetMin.y + height;
			
			rowTransform.offsetMax = new Vector2(x, y);
			
			// Reset scaling and placement
			rowTransform.localScale = Vector3.one;
			rowTransform.localPosition = new Vector3(rowTransform.localPosition.x, rowTransform.localPosition.y, 0);			
		}

        // Restores the scroll position saved before the resize.
        containerRectTransform.localPosition = new Vector3(containerRectTransform.localPosition.x, scrollViewYCoordinate, 0);		
	}		
}
