/*
 * Shows a floating coin-change label at a given element's position, parented to that element's
 * parent, and removes itself two seconds later through a timer checked in DoUpdate.
 */
using XFramework;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine;

public class CostCoinsComponent : WPoolUIComponent
{
    Image _img_coin;
    Text _text_cost;
    public CostCoinsComponent(int cost, RectTransform parentRectTf,bool isRemove = true) : base("costcoins_component", parentRectTf.parent)
    {
        rectTf.position = parentRectTf.position;
        _text_cost = GetComponentInNode<Text>("costcoins");
        _text_cost.GetComponent<Animation>().Play();
        _img_coin = GetComponentInNode<Image>("Image");
        // For a cost of 30 the label reads "-30" when isRemove is true and "+30" otherwise.
        if (isRemove)
        {
            _text_cost.text = "-" + cost;
        }
        else
        {
            _text_cost.text = "+" + cost;
        }
        _timer = new WTimer(2f);
    }
    WTimer _timer;
    public override void DoUpdate()
    {
        base.DoUpdate();
        if (_timer != null && _timer.IsExpired())
            DoDestroy();
    }
    public override void DoDestroy()
    {
        // Clearing the timer stops DoUpdate from calling DoDestroy again; both alphas go back to 1
        // so the object's next use starts opaque, whatever alpha the animation left.
        _timer = null;
        Color color = _text_cost.color;
        color.a = 1;
        _text_cost.color = color;
        color = _img_coin.color;
        color.a = 1;
        _img_coin.color = color;
        base.DoDestroy();
    }
}
