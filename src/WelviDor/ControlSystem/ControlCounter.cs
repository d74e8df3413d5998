/*
 * Keeps static running counts per control kind and hands out the next number or default name from
 * them. The Update overloads reset the scene count from story data or a live story, and every
 * other count from scene data or a live scene; GetIncrementalIndex and GetIncrementalName then
 * advance the matching counter. Both methods share the same counters, so each call for a kind uses
 * up one number.
 */
namespace WelviDor.ControlSystem
{
	public static class ControlCounter
	{
		public static void Update(Data.Properties.StoryProperties story)
		{
			_scene = story?.scenes?.Count ?? 0;
		}

		public static void Update(StoryControl story)
		{
			_scene = story ? story.sceneCount : 0;
		}

		public static void Update(Data.Properties.SceneProperties scene)
		{
			if (scene == null)
			{
				// A null scene zeroes every per-scene counter but leaves the scene count alone.
				_control = _matchingBoard = _flipCard = _particle = _model
					= _image = _textInput = _text = _audio = 0;
				return;
			}

			if (scene.audios == null || scene.audios.Count == 0) _audio = 0;
			else
			{
				_audio = scene.audios.Count;
			}
			
			if (scene.controls == null || scene.controls.Count == 0)
			{
				_control = _matchingBoard = _flipCard = _particle = _model
					= _image = _textInput = _text =  0;
			}
			else
			{
				// Text inputs are excluded, so plain text and text inputs keep separate counts.
				_text = scene.controls.Count<Data.Properties.TextProperties, Data.Properties.TextInputProperties>();
				_textInput = scene.controls.Count<Data.Properties.TextInputProperties>();
				_image = scene.controls.Count<Data.Properties.ImageProperties>();
				_model = scene.controls.Count<Data.Properties.ModelProperties>();
				_particle = scene.controls.Count<Data.Properties.ParticleProperties>();
				_flipCard = scene.controls.Count<Data.Properties.FlipCardProperties>();
				_matchingBoard = scene.controls.Count<Data.Properties.MatchingBoardProperties>();
				// _control holds the total number of controls, not only those without a kind of
				// their own.
				_control = scene.controls.Count;
			}
		}

		public static void Update(SceneControl scene)
		{
			if (!scene)
			{
                _control = _matchingBoard = _flipCard = _particle = _model
                    = _image = _textInput = _text = _audio = 0;
            }
			else
			{
				_audio = scene.audioCount;
				_text = scene.Count<TextControl, TextInputControl>();
				_textInput = scene.Count<TextInputControl>();
				_image = scene.Count<ImageControl>();
				_model = scene.Count<ModelControl>();
				_particle = scene.Count<ParticleControl>();
				_flipCard = scene.Count<FlipCardControl>();
				_matchingBoard = scene.Count<MatchingBoardControl>();
				_control = scene.controlCount;
			}
		}

		public static int GetIncrementalIndex(Control control)
		{
			switch(control)
			{
				// Text input is matched first, so it advances its own counter and never the Text
				// one; with _textInput at 2 this returns 3 and stores 3.
				case TextInputControl:
					return ++_textInput;
				case TextControl:
					return ++_text;
				case ImageControl:
					return ++_image;
				case ParticleControl:
					return ++_particle;
				case ModelControl:
					return ++_model;
				case FlipCardControl:
					return ++_flipCard;
				case MatchingBoardControl:
					return ++_matchingBoard;
				case AudioControl:
					return ++_audio;
				case SceneControl:
					return ++_scene;
				default:
					return ++_control;
			}
		}

		/// <summary>
		/// Same counters as GetIncrementalIndex: with _image at 4 an image gets "Image 5", and a
		/// later GetIncrementalIndex for an image returns 6.
		/// </summary>
		public static string GetIncrementalName(Control control)
		{
			switch(control)
			{
				case TextInputControl:
					return $"Text Input {++_textInput}";
				case TextControl:
					return $"Text {++_text}";
				case ImageControl:
					return $"Image {++_image}";
				case ParticleControl:
					return $"Particle {++_particle}";
				case ModelControl:
					return $"Model {++_model}";
				case FlipCardControl:
					return $"Flip Card {++_flipCard}";
				case MatchingBoardControl:
					return $"Matching Board {++_matchingBoard}";
				case AudioControl:
					return $"Audio {++_audio}";
				case SceneControl:
					return $"Scene {++_scene}";
				default:
					return $"Control {++_control}";
			}
		}

		private static int Count<TEqual>(this System.Collections.Generic.List<Data.Properties.ObjectProperties> list)
			where TEqual : Data.Properties.ObjectProperties
		{
			int count = 0;
			for(int i = 0; i < list.Count; i++)
			{
				if (list[i] is TEqual) count++;
			}
			return count;
		}

		/// <summary>
		/// Counts items of TEqual that are not TNot; for [Text, TextInput, Image] with
		/// TextProperties and TextInputProperties the result is 1.
		/// </summary>
		private static int Count<TEqual, TNot>(this System.Collections.Generic.List<Data.Properties.ObjectProperties> list)
			where TEqual : Data.Properties.ObjectProperties
			where TNot : TEqual
		{
			int count = 0;
			for (int i = 0; i < list.Count; i++)
			{
				if (list[i] is TEqual && !(list[i] is TNot)) count++;
			}
			return count;
		}

		private static int _scene = 0, _audio = 0, _text = 0, _textInput = 0, _image = 0, _model = 0, _particle = 0, _flipCard = 0, _matchingBoard = 0, _control = 0;
	}
}
