/*
 * Extension methods that sort an array in place with a caller-supplied comparison delegate, by
 * bubble sort or by quicksort around a middle pivot.
 */
namespace Telrotra.Utils.Misc
{
	public static class Sorting
	{
		public delegate int Compare<T>(T A, T B);

		/// <summary>
		/// Passes repeat until one makes no swap. A pair swaps when compare(left, right) &lt; 0, so
		/// with a - b the result is descending: 3,2,1.
		/// </summary>
		public static void BubbleSort<T>(this T[] data, Compare<T> compare)
		{
			bool sorted = false;

			while (!sorted)
			{
				sorted = true;

				for (int i = 0; i < data.Length - 1; i++)
				{
					if (compare(data[i], data[i + 1]) < 0)
					{
						Swap(data, i, i + 1);
						sorted = false;
					}
				}
			}
		}

		/// <summary>
		/// For an empty array right is -1, so nothing runs. Elements comparing below the pivot go
		/// left, so with a - b the result is ascending: 1,2,3.
		/// </summary>
		public static void QuickSort<T>(this T[] data, Compare<T> compare)
		{
			QuickSort(data, compare, 0, data.Length - 1);
		}

        private static void QuickSort<T>(T[] data, Compare<T> compare, int left, int right)
        {
            if (left < right)
            {
                var center = (left + right) / 2;
                int partition_index = Partition(data, compare, left, right, center);

                QuickSort(data, compare, left, partition_index - 1);
                QuickSort(data, compare, partition_index + 1, right);
            }
        }

        /// <summary>
        /// Parks the pivot at right and packs smaller elements from left. It then swaps the pivot
        /// into walldId, which is its final index.
        /// </summary>
        private static int Partition<T>(T[] data, Compare<T> compare, int left, int right, int pivot)
        {
            var value = data[pivot];
            Swap(data, pivot, right);
            var walldId = left;

            for (int i = left; i < right; i++) {
                if (compare(data[i], value) < 0) {
                    Swap(data, i, walldId++);
                }
            }
            Swap(data, right, walldId);

            return walldId;
        }

		private static void Swap<T>(T[] data, int i, int j)
		{
			var temp = data[i];
			data[i] = data[j];
			data[j] = temp;
		}
	}
}
