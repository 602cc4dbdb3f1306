using System.Collections.Generic;

using UnityEngine;

using Privador;
using static Privador.GameConsts;
using static Privador.GameConsts.Enums;
using MeldeLia;

public class LocationManager : SingleTon<LocationManager> {

	public List<Scenes> playableLocations 	= new List<Scenes>{
												Scenes.BasketBall
											  };
	/// <summary>
	/// Gets the random locations except the one specified.
	/// </summary>
	/// <returns>The random locations except.</returns>
	/// <param name="count">Count.</param>
	/// <param name="sceneToExclude">Scene to exclude.</param>
	public List<Scenes> GetRandomLocationsExcept( int count, Scenes sceneToExclude = GameConsts.Enums.Scenes.NONE ){
		// A count of zero returns null, not an empty list.
		if (count == 0) return null;

		var tempScenes = new List<Scenes>();
		var exceptedScenes = new List<Scenes>();
		
		//Exclude the given scene
		foreach( var scene in playableLocations ){
			if (scene != sceneToExclude)
				exceptedScenes.Add( scene );
		}
		//Randomize the list
		GlobalHelper.Shuffle( exceptedScenes );

		//Get the random scenes of given count
		for( int i=0; i<count; i++){
			// With a single candidate, it is repeated count times. With an empty list, indexing
			// throws.
			if (exceptedScenes.Count == 1)
				tempScenes.Add( exceptedScenes[0] );
			else{
				int index = i;
				// Past the candidates, the last scene repeats: with count 3 and two candidates, i=2
				// gives index 1.
				if (index > exceptedScenes.Count - 1)
					index = exceptedScenes.Count - 1;
				tempScenes.Add( exceptedScenes[ index ] );
			}
		}
		// The boxing ring, if picked, is always moved to the end of the list.
		if (tempScenes.Contains( Scenes.BoxingRing )){
			tempScenes.Remove( Scenes.BoxingRing );
			tempScenes.Add( Scenes.BoxingRing );
		}
		return tempScenes;
	}

	public List<Scenes> GetTournamentLocations( int noOfRounds = 3 ){
		return GetRandomLocationsExcept( noOfRounds );
	}

	/// <summary>
	/// Adds the location if not already present
	/// </summary>
	/// <param name="sceneToAdd">Scene to add.</param>
	public void AddLocation( Scenes sceneToAdd ){
		if (!playableLocations.Contains( sceneToAdd )){
			playableLocations.Add( sceneToAdd );
		}
	}
}
