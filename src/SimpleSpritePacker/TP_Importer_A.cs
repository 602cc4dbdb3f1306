using UnityEngine;
using UnityEditor;
using System;
using System.Security.Cryptography;
using System.Xml.Serialization;

namespace SimpleSpritePacker
{
	[Serializable]
	public class SPSpriteInfo : IComparable<SPSpriteInfo>
	{
		public UnityEngine.Object source;			//The source image of the sprite frame.
		public Sprite targetSprite;					//The final output sprite.

		public string name
		{
			get 
			{
				// The output sprite's name takes precedence over the source's, and the result is
				// empty when neither is set.
				if(targetSprite != null)
				{
					return targetSprite.name;
				}
				if (source != null)
				{
					return source.name;
				}

				return string.Empty;
			}
		}

		public Vector2 sizeForComparison
		{
			get
			{
				if (source != null)
				{
					// A source of any other type gives zero and does not fall back to
					// targetSprite.
					if (source is Texture2D)
					{
						return new Vector2((source as Texture2D).width, (source as Texture2D).height);
					}
					else if (source is Sprite)
					{
						return (source as Sprite).rect.size;
					}
				}
				else if (targetSprite != null)
				{
					return targetSprite.rect.size;
				}
				return Vector2.zero;
			}
		}

		public int CompareTo(SPSpriteInfo other)
		{

			// Ordering is by name alone, so two entries with the same name compare as equal.
			return this.name.CompareTo(other.name);
		}
	}

	/// <summary>
	/// The recorded actions which will be performed.
	/// </summary>
	[Serializable]
	public class SPAction
	{
		public ActionType actionType;				//The enum indicating the type of action to perform.
		public UnityEngine.Object resource;			//Reference to the source image for this action.
		public SPSpriteInfo spriteInfo;				//Reference to the sprite info generated for this source image.

		public enum ActionType
		{
			Sprite_Add,
			Sprite_Remove,
		}
	}
}
