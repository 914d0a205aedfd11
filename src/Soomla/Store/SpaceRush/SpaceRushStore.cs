/*
 * Keeps one persistent store object that starts the SOOMLA store with this game's asset catalog.
 * Awake registers the first instance and keeps it across scene loads, while Instance builds one on
 * demand if none exists. Start takes the tagged MenuManager when present and creates the event
 * handler before initializing the store.
 */
using UnityEngine;
using Soomla;

namespace Soomla.Store.SpaceRush {
	public class SpaceRushStore : MonoBehaviour {
		static SpaceRushStore instance = null;
		static SpaceRushStoreEventHandler handler = null;

	    public MenuManager menuManager;


		public static SpaceRushStore Instance
		{
			get { 
				if(!instance){
						Debug.LogWarning ("No singleton exists! Creating new one.");
 						
						GameObject gameObject = new GameObject ("SpaceRushStore");
 						instance = gameObject.AddComponent<SpaceRushStore>();		
				}
				
				return instance;
			}
		}
		
		void Awake() {
			if (instance == null) {
				
				instance = this;
				DontDestroyOnLoad(this.gameObject);
 
			} else if (instance != this) {
				Debug.LogWarning ("A singleton already exists! Destroying new one.");
				// Destroys the duplicate with its GameObject.
				Destroy(gameObject);
			}
		}

		void Start() {

            // The tag lookup may find nothing, which leaves menuManager unset.
            if ( GameObject.FindGameObjectWithTag("MenuManager") )
            {
                menuManager = GameObject.FindGameObjectWithTag("MenuManager").GetComponent<MenuManager>();
            }


			handler = new SpaceRushStoreEventHandler();
			// SOOMLA entry point.
			SoomlaStore.Initialize(new SpaceRushStoreAssets());
		}
	}
}
