/*
 * Fills a character's stat panel. It collects every PlayerPropery child, inactive ones included,
 * and gets a list of strings for the character. The first string goes into the Name text and the
 * rest go to the properties in order.
 */
using UnityEngine;
using System.Collections.Generic;
using GameConsts = Privador.GameConsts;

public class PlayerPropertiesUI : MonoBehaviour {

    public List<PlayerPropery> properties;

	void OnEnable () {

	}

    public void FillPlayerProperties(GameConsts.Enums.Players player)
    {
        properties = new List<PlayerPropery>(GetComponentsInChildren<PlayerPropery>(true));
        //get the properties.
        List<string> propList = PlayerDispPropertiesFetcher.Instance.GetPlayerProps(player);

        // Nothing is written if there are no property slots or no strings.
        if(properties.Count == 0 || propList.Count == 0)
        {
            return;
        }

        UnityEngine.UI.Text p_name = GlobalHelper.FindChildGameObject(transform, "Name").GetComponentInChildren<UnityEngine.UI.Text>();

        if(p_name)
        {
            p_name.text = propList[0];
        }

        for(int i = 0; i <properties.Count; ++i)
        {
            // Entry 0 is the name, so property i takes entry i+1; with three properties, entries
            // 1, 2 and 3 are used.
            properties[i].SetPropertyVal(propList[i+1]);
        }        
    }

    void OnDisable()
    {
    }
}
