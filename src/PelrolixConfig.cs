/*
 * Describes one robot: its name, model, modules and status fields. Modules come either from JSON,
 * which marks the config as practice, or from a raw byte config of eight 4-byte module entries,
 * where each byte names one component.
 */
using System.Collections.Generic;
using MiniJSON;

public class PelrolixConfig
{
	public enum MODEL
	{
		OTHER,
		TALL,
		SHORT,
		G16DRONE,
		TALLG16,
		SHORTG16
	}

    public string name;
    public MODEL model;

    public string guid;
    public ModuleDescriptor[] modules;

    public System.Version firmwareVersion;

    public float batteryLevel;
    public bool connected;
    public bool humanoid;
	public int index;

    public bool practice { get; private set; }

	public PelrolixConfig ()
	{
	}

    /// <summary>
    /// Only this constructor sets practice; the byte and empty constructors leave it false.
    /// </summary>
    public PelrolixConfig(string json)
    {
        AddModuleDescriptors(json);
        practice = true;
    }

    public PelrolixConfig(byte[] config)
    {
        AddModuleDescriptors(config);
    }

    public void AddModuleDescriptors(string json)
    {
        List<ModuleDescriptor> list = ParseObjectList(Json.Deserialize(json) as List<object>);
        modules = list.ToArray();
    }

    /// <summary>
    /// Reads 32 bytes, one per component slot: 1 gives SERVO, 2 LED, 3 ROLLER and any other value
    /// NONE, so bytes 1,1,2,0 make SERVO, SERVO, LED, NONE. Rollers are capped at two across all
    /// modules. A further 3 adds nothing, leaving that module with fewer than four components.
    /// </summary>
    public void AddModuleDescriptors(byte[] config)
    {
        modules = new ModuleDescriptor[8];
    
        bool hasFeet = false;
        int numRoller =0; 

        UnityEngine.Debug.Log ("add module descriptors");
        for(int i = 0; i < 8; ++i)
        {
            ModuleDescriptor module = new ModuleDescriptor();
            module.name = string.Format("Module {0}", i + 1);
            module.position = i;
            module.components = new List<COMPONENT>();

            // The first all-zero module found while there are no feet and fewer than two rollers
            // becomes FEET. Its first two bytes are set to 3 in the caller's own array, so the
            // loop below adds rollers for it within the cap of two.
            if(!hasFeet && numRoller < 2 && config[i * 4] == 0 && config[i * 4 + 1] == 0 && config[i * 4 + 2] == 0 && config[i * 4 + 3] == 0)
            {
                config[i * 4] = config[i * 4 + 1] = 3;
                UnityEngine.Debug.Log("FEET added from unused module :  " + i);
                module.name = "FEET";
                hasFeet = true;
            }

            for(int j = 0; j < 4; ++j)
            {
                switch (config[i * 4 + j])
                {
                    case 1: module.components.Add(COMPONENT.SERVO);
                        break;
                    case 2: module.components.Add(COMPONENT.LED);
                        break;
                    case 3:
                        if (numRoller < 2) {
                            numRoller++;
                            UnityEngine.Debug.Log("ROLLER SET HERE: " + i + " : " + j);
                            module.components.Add (COMPONENT.ROLLER);
                        }
                        break;
                    default:
                        module.components.Add(COMPONENT.NONE);
                        break;
                }
            }

            modules[i] = module;
        }
    }

    /// <summary>
    /// Expects a JSON array whose entries are [name, [component numbers]]; each number is cast to
    /// COMPONENT, and the entry's index becomes its position.
    /// </summary>
    private List<ModuleDescriptor> ParseObjectList(List<object> objList)
    {
        List<ModuleDescriptor> result = new List<ModuleDescriptor>();

        for (int i = 0; i < objList.Count; i++)
        {
            List<object> module = objList[i] as List<object>;
            string name = module[0] as string;
            List<object> comps = module[1] as List<object>;

            List<COMPONENT> components = new List<COMPONENT>();
            for (int j = 0; j < comps.Count; j++)
            {
                components.Add((COMPONENT)System.Convert.ToInt32(comps[j]));
            }

            ModuleDescriptor descriptor = new ModuleDescriptor(name, i, components);

            result.Add(descriptor);
        }

        return result;
    }
}
