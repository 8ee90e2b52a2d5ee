/*
 * Displays one help topic as a scroll list of category buttons plus the prefab for the selected
 * category. Show sets the title and rebuilds the buttons through UpdateCategory. It then selects
 * the requested category, which swaps in that category's content through UpdateContents.
 */
using UnityEngine;
using System.Collections.Generic;

public class HelpWindow : SystemBackBase
{
    HelpData data;

    [SerializeField]
    UILocalize title;

    [SerializeField]
    UIDraggablePanel2 categorySV;
    [SerializeField]
    GameObject contentsContainer;

    HelpCategoryBtn curSelectedBtn;
    List< HelpCategoryBtn > btns = new List<HelpCategoryBtn>();

    void OnDestroy()
    {
        base.OnDestroy();
        DestroyLink.Play(this);
    }

    public void Show( HelpData data, int catIdx )
    {
        title.key = data.title;

        this.data = data;
        UpdateCategory( catIdx );

        gameObject.SetActive( true );
    }

    void UpdateCategory( int catIdx )
    {
        // The list's item callback refills btns, and temp records the button whose index matches
        // catIdx.
        btns.Clear();
        HelpCategoryBtn temp = null;

        categorySV.Init( 
            data.categoryDatas.Count,
            ( item, index, isUpdateAll ) => 
            {
                HelpCategoryBtn btn = item.Target.GetComponent<HelpCategoryBtn>();
                btn.SetBtnKey( data.categoryDatas[ index ].name );
                btn.index = index;
                btns.Add( btn );

                if( index == catIdx )
                {
                    temp = btn;
                }

                // The click delegate, which passes this button as its argument, is added only on
                // full updates.
                if( isUpdateAll )
                {
                    EventDelegate clickDelegate = new EventDelegate();
                    clickDelegate.target = this;
                    clickDelegate.methodName = "OnClickCatBtn";

                    clickDelegate.parameters[ 0 ] = new EventDelegate.Parameter();
                    clickDelegate.parameters[ 0 ].value = btn;

                    btn.eventTrigger.onClick.Add( clickDelegate );
                }
            }, true );

        // A category is selected only if the callback reached catIdx while Init ran, so an
        // out-of-range catIdx selects nothing.
        if( temp != null )
        {
            OnClickCatBtn( temp );
        }
    }

    void UpdateContents( int curCatIdx )
    {
        // Existing children are destroyed from last to first before the new prefab is added; Unity
        // removes them at the end of the frame.
        for( int i = contentsContainer.transform.childCount - 1; i >= 0; i-- )
        {
            Destroy( contentsContainer.transform.GetChild( i ).gameObject );
        }

        // Loads the prefab at "Lobby/Prefabs/Help/" plus the category's prefab name, then resets
        // its scale and position under the container.
        GameObject obj = Resources.Load( "Lobby/Prefabs/Help/" + data.categoryDatas[ curCatIdx ].prefab ) as GameObject;
        GameObject go = GameObject.Instantiate( obj ) as GameObject;
        go.transform.parent = contentsContainer.transform;
        go.transform.localScale = Vector3.one;
        go.transform.localPosition = Vector3.zero;
    }

    public void OnClickCatBtn( HelpCategoryBtn btn )
    {
        if( curSelectedBtn == btn )
        {
            return;
        }

        // Every button is reset to the unselected look, then the clicked one is marked selected.
        for( int i = 0; i < btns.Count; i++ )
        {
            btns[ i ].Pressable = true;
        }

        btn.Pressable = false;
         
        UpdateContents( btn.index );
    }
}
