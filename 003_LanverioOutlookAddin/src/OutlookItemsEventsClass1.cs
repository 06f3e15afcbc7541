/*
 * Receives Outlook folder item events through the Add-in Express base class. Every handler is
 * empty, whether for adds, changes, removals or moves, so no item or folder change is acted on.
 */
using AddinExpress.MSO;

namespace Lanverio.OutlookAddin
{
  public class OutlookItemsEventsClass1 : ADXOutlookItemsEvents
  {
    public OutlookItemsEventsClass1(ADXAddinModule module)
      : base(module)
    {
    }

    public override void ItemAdd(object item, object sourceFolder)
    {
    }

    public override void ItemChange(object item, object sourceFolder)
    {
    }

    public override void ItemRemove(object sourceFolder)
    {
    }

    public override void BeforeFolderMove(object moveTo, object sourceFolder, ADXCancelEventArgs e)
    {
    }

    public override void BeforeItemMove(object item, object moveTo, object sourceFolder, ADXCancelEventArgs e)
    {
    }
  }
}
