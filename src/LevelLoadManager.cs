/*
 * On Start, marks the game as Loading, copies GameManager.Instance.SceneToLoad, waits five
 * seconds, then maps that enum to its scene name from GameConsts.SceneStrings and starts an
 * asynchronous load. Only MainMenu, BasketBall, BoxingRing and Dockyard are mapped, so Loading and
 * NONE start no load at all.
 */
using UnityEngine;
using System.Collections;
using Privador;

public class LevelLoadManager : MonoBehaviour 
{
	AsyncOperation async;
	public GameConsts.Enums.Scenes sceneToLoad = GameConsts.Enums.Scenes.NONE;

	private void Start()
	{
		GameManager.Instance.SetGameState(GameManager.GameState.Loading);
		this.sceneToLoad = GameManager.Instance.SceneToLoad;

		StartCoroutine(LoadScene());
	}

	private IEnumerator LoadScene()
	{
		yield return new WaitForSeconds(5f);

		// SceneToLoad is read again here instead of from the copied field, so a change made during
		// the five-second wait is what gets loaded.
		LoadLevel(GameManager.Instance.SceneToLoad);
	}

	public void LoadLevel(GameConsts.Enums.Scenes scene)
	{
		switch(scene)
		{
		case GameConsts.Enums.Scenes.MainMenu:
			StartCoroutine(LoadLevel(GameConsts.SceneStrings.mainMenu));
			break;
		
		case GameConsts.Enums.Scenes.BasketBall:
			StartCoroutine(LoadLevel(GameConsts.SceneStrings.basketBall));
			break;
		
		case GameConsts.Enums.Scenes.BoxingRing:
			StartCoroutine(LoadLevel(GameConsts.SceneStrings.boxingRing));
			break;

		case GameConsts.Enums.Scenes.Dockyard:
			StartCoroutine(LoadLevel(GameConsts.SceneStrings.dockYard));
			break;
		}
	}

	private IEnumerator LoadLevel(string name)
	{
		if(!string.IsNullOrEmpty(name))
		{
			async = Application.LoadLevelAsync(name);
		}
		else
		{
			Debug.Log("No Level name provided to load");
		}
		
		yield return async;
	}
}
