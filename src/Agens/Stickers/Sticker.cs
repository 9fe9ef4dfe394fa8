/*
 * A sticker asset holding a name, frame textures, frame rate and repetitions; CopyFrom takes
 * another sticker's settings under a new index.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Agens.Stickers
{
	public class Sticker : ScriptableObject
	{
		public string Name;
		public int Repetitions;
		public int Index;
		public bool Sequence;
		public List<Texture2D> Frames;
		public int Fps = 15;

		public void CopyFrom(Sticker sticker, int i)
		{
			name = sticker.Name;
			Name = sticker.Name;
			Fps = sticker.Fps;
			Repetitions = sticker.Repetitions;
			Index = i;
			Sequence = sticker.Sequence;
			// The list reference is shared, so later edits to either sticker's frames show in
			// both.
			Frames = sticker.Frames;
		}
	}
}
