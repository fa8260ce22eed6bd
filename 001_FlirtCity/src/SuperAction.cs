/*
 * Consumable carrying one effect kind and its raw value string, read from a JSON object whose key
 * names the effect.
 */
using System;
using SimpleJSON;

[Serializable]
public class SuperAction : Consumable
{
    public enum EEffect
    {
        undefined = 0,
        score,
        kill,
        petard,
    }

	public EEffect	effect;
	public string	effectValue;

	public SuperAction()
	{
	}

    /// <summary>
    /// Keys that don't parse as EEffect are ignored; if several keys match, the last one enumerated
    /// wins.
    /// </summary>
    public void ParseEffect(JSONClass json)
    {
        foreach (var kv in json)
        {
            EEffect parsed;
            if(StringUtils.TryParseEnum(kv.Key, out parsed))
            {
                effect = parsed;
                effectValue = kv.Value.Value;
            }
        }
    }
}
