/*
 * Shows a block's number as a dark text label from the block_info_component pool entry under the
 * block's transform; the text is set once here, and num_text lets callers change it later.
 */
using UnityEngine;
using UnityEngine.UI;

public class BlockUIComponent : WPoolUIComponent
{
    private Text _num_text;
    public BlockUIComponent(BaseBlock block) : base("block_info_component", block.transform)
    {
        _num_text = GetComponentInNode<Text>("Text_num");
        _num_text.text = block.number.ToString();
        _num_text.color = new Color(38f / 255, 38f / 255, 44f / 255);
        _num_text.fontSize = 40;
        _num_text.transform.localScale = Vector3.one * 0.009024139f;
        _num_text.transform.localPosition = new Vector3(0, 0, -0.5f);
    }

    public Text num_text
    {
        get
        {
            return _num_text;
        }
    }
}
