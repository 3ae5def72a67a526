using System.Collections.Generic;

namespace RenvaTra.Extensions
{
	/// <summary>
	/// Hands out the cards in random order without repeats; when every card has been
	/// drawn it reshuffles (the first card of a new round is not the last of the old one).
	/// </summary>
	public class Deck<T>
	{
		private readonly List<T> cards;
		private readonly List<T> drawPile = new List<T>();
		private bool hasLast;
		private T last;

		public Deck(List<T> pCards)
		{
			cards = pCards == null ? new List<T>() : new List<T>(pCards);
		}

		public T Pull()
		{
			if (cards.Count == 0)
			{
				return default(T);
			}

			if (drawPile.Count == 0)
			{
				Shuffle();
			}

			int top = drawPile.Count - 1;
			T card = drawPile[top];
			drawPile.RemoveAt(top);
			last = card;
			hasLast = true;
			return card;
		}

		private void Shuffle()
		{
			drawPile.Clear();
			drawPile.AddRange(cards);
			for (int i = drawPile.Count - 1; i > 0; i--)
			{
				int j = UnityEngine.Random.Range(0, i + 1);
				T swap = drawPile[i];
				drawPile[i] = drawPile[j];
				drawPile[j] = swap;
			}

			int top = drawPile.Count - 1;
			if (hasLast && top > 0 && EqualityComparer<T>.Default.Equals(drawPile[top], last))
			{
				T swap = drawPile[top];
				drawPile[top] = drawPile[0];
				drawPile[0] = swap;
			}
		}
	}
}
