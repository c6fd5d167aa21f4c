/*
 * Wraps one ranking row, binding its idx, score and namefield labels to typed properties; active
 * switches the whole row on or off.
 */
using UnityEngine;

using NorvaDex.Interfaces;

internal class RankItem
{

	private Transform	m_trans;
	
	private UILabel		_idx;
	private UILabel		_nameField;
	private UILabel		_score;
	
	public RankItem(Transform item)
	{
		m_trans = item;
		_idx = item.FindChild("idx").GetComponent<UILabel>();
		_score = item.FindChild("score").GetComponent<UILabel>();
		_nameField = item.FindChild("namefield").GetComponent<UILabel>();

		// Labels start blank, and the numeric getters read a blank label as 0.
		_idx.text = string.Empty;
		_score.text = string.Empty;
		_nameField.text = string.Empty;
	}

	public void Show()
    {
    }

	public bool	active
	{
		get
		{
			return m_trans.gameObject.active;
		}
		set
		{
            // Applies to the row object and all of its children.
            m_trans.gameObject.SetActiveRecursively(value);
		}
	}
	
	public int idx
	{
		get
		{
			return int.Parse( _idx.text==string.Empty?"0":_idx.text );
		}
		set
		{
			// A value equal to the one already shown is skipped. Setting 0 on a blank label
			// therefore leaves it blank, because the getter already reads it as 0.
			if( idx == value ) return;
			_idx.text = value.ToString();
		}
	}

	public int	score
	{
		get
		{
			return int.Parse(_score.text==string.Empty?"0":_score.text);
		}
		set
		{
			if( score == value ) return;
			_score.text = value.ToString();
		}
	}
	
	public string name
	{
		get
		{
            return _nameField.text;
		}
		set
		{
			if (_nameField.text == value) return;
            _nameField.text = value;
		}
	}
}
