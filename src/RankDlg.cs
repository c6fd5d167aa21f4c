/*
 * Ranking dialog that fills its rows from LocalDB.rankList. On the first Show it builds one
 * RankItem per row under DragPanel/ItemLayer, then it fills those rows and hides any that are left
 * over. Both the back command and a click on backBtn send SHOW_MAIN; the click also plays a sound
 * and hides the dialog.
 */
using UnityEngine;
using NorvaDex.Interfaces;
using NorvaDex.Patterns;

using System.Collections.Generic;

public class RankDlg : BaseUI {
    
	private readonly List<RankItem> items = new List<RankItem>();
    
	public RankDlg()
	{
	}

    override public	void Show()
    {
        Transform t = this.transform;
        // Rows are collected only on the first Show. Reposition runs before the chain is walked
        // from First through Next.
        if( items.Count <= 0 ) {
            Transform lst = t.FindChild("DragPanel/ItemLayer");
            IceItemContainer itemContainer = lst.GetComponent<IceItemContainer>();
            itemContainer.Reposition();
            for( IceMoveItem item=itemContainer.MoveItem.First; item!=null; item=item.Next)
            {
                items.Add(new RankItem(item.Trans));
            }
        }
        base.Show();
        
        List<RankObj> rankList = LocalDB.rankList;
        
		int i = 0;
        foreach (RankItem item in items)
        {
            // Ranks are 1-based. With 3 entries and 5 rows, rows 0 to 2 show ranks 1 to 3 and rows
            // 3 and 4 are hidden.
            if (i<rankList.Count)
            {
                item.idx = i+1;
                item.name = rankList[i].name;
                item.score = rankList[i].score;
                item.active = true;
            }
            else
            {
                item.active = false;
            }
            i++;
        }
    }

    override protected void _OnBackCommand()
    {
        base._OnBackCommand();
        Facade.Instance.SendNotification(Notifications.SHOW_MAIN);
    }

	void OnClick ()
    {
        IFacade f = Facade.Instance;
        f.SendNotification(Notifications.PLAY_SOUND, Global.AU_MAIN.click);
        GameObject obj = UICamera.lastHit.collider.gameObject;
        if (obj.name.Equals("backBtn"))
        {
            f.SendNotification(Notifications.SHOW_MAIN);
            this.Hide();
        }
	}
}
