using System.Collections.Generic;

namespace RenvaTra.Extensions
{
	/// <summary>
	/// Hands out the cards in random order without repeats; when every card has been
	/// drawn it reshuffles.
	/// </summary>
	public class Deck<T>
	{
		private readonly List<T> cards;
		private readonly List<T> drawPile = new List<T>();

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
		}
	}
}
