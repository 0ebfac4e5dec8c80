/*
 * Builds a sentence describing the current wardrobe and writes it to the log. Each module adds its
 * width and door type, joined by " + ", e.g. "2 (Slide)  + 4 (Swivel) ". The sentence then gives
 * the total front-bottom width, the current height and a loft ending.
 */
using UnityEngine;

public class PoManager : Singleton<PoManager>
{
    public void GeneratePO()
    {
        ModuleBehaviour[] moduleList = Singleton<ConfigurationManager>.Instance.GetModuleList();

        string modulesString = string.Empty;

        for (int i = 0; i < moduleList.Length; i++)
        {
            ModuleInfo info = moduleList[i].Info;

            modulesString += ((i > 0) ? " + " : string.Empty) + info.Width + " (" + info.Door + ") ";
        }

        string modelString = string.Format("You have chosen {0} wardrobe with {1} modules of total width {2} and height {3} {4}",
        "Standard", modulesString,
        Singleton<ConfigurationManager>.Instance.TotalWidthFrontBottom,
        Singleton<ModuleManager>.Instance.CurHeight, Singleton<ConfigurationManager>.Instance.HasLoft  ? " with lofts." : "."); 

        Debug.Log("Current Config: " + modelString);
    }
}
