/*
 * Slides UI elements between their resting place and a point past a chosen screen edge with
 * DOTween, and groups them so a set of elements can be sent off or brought back together. Each
 * TweenItem remembers its resting position when it leaves so it can return to it, and it ignores
 * new requests while it is still moving. TweenUtils looks groups up by name.
 */
using UnityEngine;
using System;
using DG.Tweening;

[Serializable] public class TweenItem 
{
	public RectTransform transform;
	
	public TweenDirection direction = TweenDirection.Right;
	
	[Space(10)]
	public float padding;
	
	[Space(10)]
	public Ease ease;

	public float speed;

	const float kDistance = 500f;

	private Vector2 _from;

	private bool isTweening;

	/// <summary>
	/// Off-screen target past the chosen edge, keeping the other axis. For Right with Screen.width
	/// 1080, a width of 200 and padding 20, x = 1080 + 100 + 20 + 500 = 1700.
	/// </summary>
	public Vector2 _to
	{
		get
		{
			Vector2 position = transform.position;
			switch(direction)
			{
			case TweenDirection.Left: 
				position = new Vector2(0 - transform.rect.width/2f - padding - kDistance, transform.position.y);
				break;
			case TweenDirection.Right: 
				position = new Vector2(Screen.width + transform.rect.width/2f + padding + kDistance, transform.position.y);
				break;
			case TweenDirection.Up: 
				position = new Vector2(transform.position.x, Screen.height + transform.rect.height/2f + padding + kDistance);
				break;
			case TweenDirection.Down: 
				position = new Vector2(transform.position.x, 0 - transform.rect.height/2f - padding - kDistance);
				break;
			}
			return position;
		}
	}

	/// <summary>
	/// Records the current position as the return point before moving, so TweenFrom can bring the
	/// element back; while a move is running, further calls are dropped.
	/// </summary>
	public void TweenTo()
	{
		if(isTweening) return;
		isTweening = true;
		_from = transform.position;
		transform.DOMove(_to, speed).SetEase(ease).OnComplete(()=>{ isTweening = false; });
	}

	public void TweenTo(Action OnComplete)
	{
		if(isTweening) return;
		isTweening = true;
		_from = transform.position;
		transform.DOMove(_to, speed).SetEase(ease).OnComplete(()=>{ isTweening = false; OnComplete(); });
	}

	/// <summary>
	/// Returns to the position last recorded by TweenTo, StartFromEnd or StartFromStart.
	/// </summary>
	public void TweenFrom()
	{
		if(isTweening) return;
		isTweening = true;
		transform.DOMove(_from, speed).SetEase(ease).OnComplete(()=>{ isTweening = false; });
	}

	public void TweenFrom(Action OnComplete)
	{
		if(isTweening) return;
		isTweening = true;
		transform.DOMove(_from, speed).SetEase(ease).OnComplete(()=>{ isTweening = false; OnComplete(); });
	}

	/// <summary>
	/// Saves the current spot as the resting place, then jumps off-screen without animating.
	/// </summary>
	public void StartFromEnd(){
		_from = transform.position;
		transform.position = _to;
	}

	public void StartFromStart(){
		_from = transform.position;
		transform.position = _from;
	}

	public void DebugDraw(){
		Debug.DrawLine(transform.position, _to);
	}

	void OnTweenFromEnd()
	{
		isTweening = false;
	}

	void OnTweenFromStart()
	{
		isTweening = false;
	}
}

[Serializable] public class TweenGroup 
{
	public string name = "Tween Group";
	[Space(2)] 
	public TweenItem[] tweens;
	public bool _OnScreen;

	public enum _StartingPosition
	{
		OnScreen = 0,
		OffScreen = 1
	}

	public void DebugDraw()
	{
		for(int i = 0; i < tweens.Length; i++)
		{
			tweens[i].DebugDraw();
		}
	}

	/// <summary>
	/// Sends every item off-screen and marks the group as no longer on screen.
	/// </summary>
	public void PlayAllTo()
	{
		_OnScreen = false;
		for(int i = 0; i < tweens.Length; i++)
		{
			tweens[i].TweenTo();
		}
	}

	public void PlayAllFrom()
	{
		_OnScreen = true;
		for(int i = 0; i < tweens.Length; i++)
		{
			tweens[i].TweenFrom();
		}
	}

	/// <summary>
	/// With an empty tweens array, _OnScreen keeps its previous value, because it is only set
	/// inside the loop.
	/// </summary>
	public void SetStartingPosition(_StartingPosition startingPosition){
		for(int i = 0; i < tweens.Length; i++)
		{
			if(startingPosition == _StartingPosition.OffScreen)
			{
				_OnScreen = false;
				tweens[i].StartFromEnd();
			}
			else
			{
				_OnScreen = true;
				tweens[i].StartFromStart();
			}
		}
	}
}

public static class TweenUtils
{
	/// <summary>
	/// Linear search by name that returns the first match, or null when no group has that name.
	/// </summary>
	public static TweenGroup GetGroup(TweenGroup[] groups, string name)
	{
		for(int i = 0; i < groups.Length; i++)
		{
			if(groups[i].name == name)
			{
				return groups[i];
			}
		}
		return null;
	}
}
