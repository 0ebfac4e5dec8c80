/*
 * Shows a price in the GUI. With no module selected it shows the sum of every module's catalogue
 * price, otherwise only the selected module's price, and "0" when there are no modules at all.
 */
using UnityEngine;

public class PriceCalculator : Singleton<PriceCalculator>
{
    public virtual void UpdatePrice()
    {
        ModuleBehaviour[] moduleList = Singleton<ConfigurationManager>.Instance.GetModuleList();
        float price = 0;

        
        if (SelectionManager.Instance.CurSelectedModule == null)
        {
            foreach (var module in moduleList)
            {
                price += module.Info.Price;
            }
        }
        else
        {
            price = SelectionManager.Instance.CurSelectedModule.Info.Price;

        }

        if (moduleList.Length < 1)
        {
            GuiInteractionManager.Instance.SetPrice("0");
        }
        else
        {
            // The commas switch on the culture's digit grouping, e.g. 14000 shows as 14,000 under
            // an en-US culture.
            GuiInteractionManager.Instance.SetPrice(string.Format("{0:##,##,###}", price));
        }
    }

  
}
