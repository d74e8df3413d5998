/*
 * Lays out a grid of pieces centred on this object and keeps them in a list in row-major order.
 * Generate clears the board and creates one piece per cell from pieceOriginal. Add, Replace and
 * Shuffle change the list afterwards and reposition pieces through CalculatePosition, which
 * repeats Generate's layout math so both put a cell in the same place. Size and Location convert
 * between (row, column) and a flat index.
 */
using System;
using System.Collections.Generic;
using Unity.Linq;
using UnityEngine;

namespace WelviDor.Object
{
    public class Checkerboard : MonoObject
    {
        [Serializable]
        public struct Size
        {
            public int row;
            public int column;

            public int total => row * column;

            public Size(int row, int column)
            {
                this.row    = row;
                this.column = column;
            }
        }

        [Serializable]
        public struct Location
        {
            public int row;
            public int column;

            public Location(int row, int column)
            {
                this.row    = row;
                this.column = column;
            }

            /// <summary>
            /// Row-major index: on a board of 3 rows and 4 columns, (1, 2) gives 1 * 4 + 2 = 6.
            /// Columns are not checked, so (0, 5) gives 5, the same index as (1, 1).
            /// </summary>
            public int GetIndex(Size size)
            {
                return row * size.column + column;
            }

            /// <summary>
            /// Inverse of GetIndex: index 6 with 4 columns gives row 6 / 4 = 1 and column 6 - 4 =
            /// 2.
            /// </summary>
            public static Location ToLocation(int index, Size size)
            {
                var row    = index / size.column;
                var column = index - row * size.column;
                return new Location(row, column);
            }
        }

        public Size size;
        public Vector2 spacing;
        public GameObject pieceOriginal;
        public Vector3 pieceSize;

        public void Generate(Size boardSize, Vector2 spacing, GameObject piece, Vector3 pieceSize)
        {
            size             = boardSize;
            this.spacing     = spacing;
            this.pieceOriginal    = piece;
            this.pieceSize   = pieceSize;
            Generate();
        }

        public void Generate()
        {
            Clear();

            if (size.total <= 0) return;
            if (!pieceOriginal) return;

            var half  = pieceSize / 2f;
            // Cells sit symmetric about the origin: 3 columns of width 2 with spacing 1 give
            // halfExtent.x 4, firstCellOffset.x 3 and x at -3, 0, 3.
            var halfExtent = new Vector2(size.column * half.x + spacing.x / 2f * (size.column - 1), size.row * half.y + spacing.y / 2f * (size.row - 1));
            var firstCellOffset = new Vector2(halfExtent.x - half.x, halfExtent.y - half.y);

            for (int i = 0; i < size.row; i++)
            {
                for (int j = 0; j < size.column; j++)
                {
                    // Instantiates pieceOriginal under this object and names it by row and column,
                    // e.g. "1 2". The list receives pieces in row-major order, so each list
                    // position equals the piece's GetIndex.
                    var go = gameObject.Add(pieceOriginal, name: $"{i} {j}");
                    go.transform.localPosition = new Vector3(j * pieceSize.x - firstCellOffset.x + (spacing.x * j), (i * pieceSize.y -firstCellOffset.y + (spacing.y * i)) * -1);

                    var piece = go.GetComponent<Checkerpiece>();
                    piece.location = new Location(i, j);
                    pieces.Add(piece);
                }
            }
        }

        public void Clear()
        {
            // Walks backwards so that RemoveAt does not shift entries not yet visited; pieces
            // already destroyed fail Unity's null check but are still removed.
            for (var i = pieces.Count - 1; i >= 0; i--)
            {
                if (pieces[i])
                {
                    Destroy(pieces[i].gameObject);
                }
                pieces.RemoveAt(i);
            }

            pieces.Clear();
        }

        public readonly List<Checkerpiece> pieces = new List<Checkerpiece>();
        private readonly List<Checkerpiece> temps = new List<Checkerpiece>();

        public void Shuffle()
        {
            temps.Clear();

            // Draws a random remaining piece on each pass, so every order is equally likely;
            // Random.Range with int bounds excludes the upper bound.
            while (pieces.Count > 0)
            {
                var i = UnityEngine.Random.Range(0, pieces.Count);
                temps.Add(pieces[i]);
                pieces.RemoveAt(i);
            }
            
            pieces.Clear();
            pieces.AddRange(temps);
            temps.Clear();

            // New locations come from list position, not from the old Location; e.g. on 4 columns
            // the piece drawn third (index 2) moves to row 0, column 2.
            for (var i = 0; i < pieces.Count; i++)
            {
                pieces[i].location = Location.ToLocation(i, size);
                pieces[i].transform.localPosition = CalculatePosition(pieces[i]);
            }
        }

        public void Add(GameObject piece, Location location)
        {
            if (!piece) return;

            var checkerpiece = piece.TryGetComponent<Checkerpiece>();
            checkerpiece.location = location;
            Add(checkerpiece);
        }

        /// <summary>
        /// Uses the piece's own Location and refuses it when the board is full or the index is off
        /// the board. The index serves only as an insert position: with 2 pieces listed, index 5 is
        /// appended at position 2.
        /// </summary>
        public void Add(Checkerpiece piece)
        {
            if (!piece) return;
            var total = size.total;
            if (total <= 0) return;
            if (pieces.Count >= total) return;
            var index = piece.location.GetIndex(size);
            if (index < 0 || index >= total) return;

            piece.transform.SetParent(transform);
            if (index >= pieces.Count) pieces.Add(piece);
            else pieces.Insert(index, piece);
            piece.transform.localPosition = CalculatePosition(piece);
        }

        public void Replace(GameObject piece, int row, int column)
        {
            if (!piece) return;

            var checkerpiece = piece.TryGetComponent<Checkerpiece>();
            checkerpiece.location = new Location(row, column);
            Replace(checkerpiece);
        }

        /// <summary>
        /// Unlike Add, this puts the piece into the slot at its index; the earlier entry leaves the
        /// list without being destroyed. An index past the end appends, and no count limit applies.
        /// </summary>
        public void Replace(Checkerpiece piece)
        {
            if (!piece) return;
            var total = size.total;
            if (total <= 0) return;
            var index = piece.location.GetIndex(size);
            if (index < 0 || index >= total) return;

            piece.transform.SetParent(transform);
            if (index >= pieces.Count) pieces.Add(piece);
            else pieces[index] = piece;
            piece.transform.localPosition = CalculatePosition(piece);
        }

        public Vector3 CalculatePosition(Checkerpiece piece)
        {
            if (!piece) return Vector3.zero;

            return CalculatePosition(piece.location.row, piece.location.column);
        }

        public Vector3 CalculatePosition(Location location)
        {
            return CalculatePosition(location.row, location.column);
        }

        /// <summary>
        /// Out-of-range cells return zero, which is also the centre cell of an odd-sized board.
        /// With piece height 2, spacing 1 and 2 rows, row 0 sits at y 1.5 and row 1 at y -1.5, so
        /// rows run downward.
        /// </summary>
        public Vector3 CalculatePosition(int row, int column)
        {
            if (size.total <= 0) return Vector3.zero;
            if (row < 0 || column < 0 || row >= size.row || column >= size.column) return Vector3.zero;

            var half  = pieceSize / 2f;
            var halfExtent = new Vector2(size.column * half.x + spacing.x / 2f * (size.column - 1), size.row * half.y + spacing.y / 2f * (size.row - 1));
            var firstCellOffset = new Vector2(halfExtent.x - half.x, halfExtent.y - half.y);

            return new Vector3(column * pieceSize.x - firstCellOffset.x + (spacing.x * column), (row * pieceSize.y - firstCellOffset.y + (spacing.y * row)) * -1);
        }
    }
}
