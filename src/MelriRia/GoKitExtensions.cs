/*
 * Extension methods that build GoKit tweens for fading sprite renderers, tk2d sprites and
 * TextMeshPro text, and for moving a transform along a spline. Each fade keeps the target's
 * current RGB and tweens only the alpha toward the given value. Each method builds the tween and
 * returns it.
 */
using UnityEngine;
namespace MelriRia
{
	public static class GoKitExtensions 
	{
		public static GoTween Fade( this UnityEngine.SpriteRenderer target, float duration, float alpha )
		{
			var config = new GoTweenConfig();
			// Only this SpriteRenderer fade and FadeUUShader set QuadOut; the tk2d and TextMeshPro
			// fades keep the config's default ease.
			config.setEaseType( GoEaseType.QuadOut );
			var tween = new ColorTweenProperty( "color", new Color( target.color.r, target.color.g, target.color.b, alpha ) );
			config.addTweenProperty( tween );
			var goTween = new GoTween( target, duration, config );
			return goTween;
		}

		/// <summary>
		/// In the Universal Unlit Shader the opacity is determined by BaseColor's a value, not the sprite renderer's color, 
		/// so we must tween on that property instead of using the .Fade method above.
		/// </summary>		
		public static GoTween FadeUUShader(this SpriteRenderer target, float duration, float alpha){
			Color currentColor = target.material.GetColor("_BaseColor");
			// The RGB is taken from the renderer's color, not from the material's _BaseColor, so
			// the material's tint is tweened toward the renderer's colour as well as toward the
			// new alpha.
			Color newColor = new Color(target.color.r, target.color.g, target.color.b, alpha);
			// This uses the renderer's material property, which in Unity gives this renderer its
			// own material instance.
			GoTween goTween = target.material.colorTo(duration, newColor, "_BaseColor");
			goTween.easeType = GoEaseType.QuadOut;
			return goTween;
		}	
		

		/// <summary>
		/// Fades the alpha of the given sprite to the specified value.
		/// </summary>
		public static GoTween Fade(this tk2dSprite target, float duration, float alpha)
		{
			var tween = new ColorTweenProperty( "color", new Color( target.color.r, target.color.g, target.color.b, alpha ) );
			var config = new GoTweenConfig();
			config.addTweenProperty( tween );
			var goTween = new GoTween( target, duration, config );
			return goTween;
		}
		
		public static GoTween Fade(this tk2dClippedSprite target, float duration, float alpha)
		{
			var tween = new ColorTweenProperty( "color", new Color( target.color.r, target.color.g, target.color.b, alpha ) );
			var config = new GoTweenConfig();
			config.addTweenProperty( tween );
			var goTween = new GoTween( target, duration, config );
			return goTween;
		}
		
		/// <summary>
		/// This overload handles any tk2dBaseSprite; the more specific tk2dSprite and
		/// tk2dClippedSprite overloads are chosen when the static type matches them.
		/// </summary>
		public static GoTween Fade(this tk2dBaseSprite target, float duration, float alpha)
		{
			var tween = new ColorTweenProperty( "color", new Color( target.color.r, target.color.g, target.color.b, alpha ) );
			var config = new GoTweenConfig();
			config.addTweenProperty( tween );
			var goTween = new GoTween( target, duration, config );
			return goTween;
		}
		
		public static GoTween Fade(this TMPro.TextMeshPro target, float duration, float alpha)
		{
			var tween = new ColorTweenProperty( "color", new Color( target.color.r, target.color.g, target.color.b, alpha ) );
			var config = new GoTweenConfig();
			config.addTweenProperty( tween );
			var goTween = new GoTween( target, duration, config );
			return goTween;
		}
		
		public static GoTween FollowPath( this UnityEngine.Transform target, float duration, GoSpline path)
		{
			// Tweens the transform's position along the given spline over the duration.
			var tween = new PositionPathTweenProperty(path);
			var config = new GoTweenConfig();
			config.addTweenProperty( tween );
			var goTween = new GoTween( target, duration, config );
			return goTween;
		}
	}
}
