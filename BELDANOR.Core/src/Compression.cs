/*
 * Builds the pieces a Deflate (RFC 1951) coder needs. It turns symbol frequencies into
 * length-limited code lengths with a package-merge pass, turns code lengths into canonical codes,
 * and turns codes into binary decoding trees. A usual path is ComputeCodeLengths, then
 * CreateCodes, then BuildTrees, while WeightedSum and FixedTreeBitCount give a block's bit cost
 * under given lengths or under the fixed code. The static constructor fills the shared fixed codes
 * and their trees once. The match tables map lengths and distances to symbols plus extra bits, and
 * RunLengthEncode packs a code-length sequence into an IntBuffer using the repeat symbols 16, 17
 * and 18.
 */
#region Usings
using System;
using System.Linq;

#endregion

namespace BELDANOR.Core
{
    /// <summary>
    /// Huffman coding and run-length helpers for the Deflate format.
    /// </summary>
    internal sealed class Deflate
    {
        #region Internal static fields

        /// <summary>
        /// Fixed literal/length code, one entry per symbol 0..287, filled by the static
        /// constructor.
        /// </summary>
        internal static HuffmanCode[] FixedLiteralLengthCodes = new HuffmanCode[288];
        /// <summary>
        /// Fixed distance code: each of the 32 symbols gets a 5-bit code equal to its own number.
        /// </summary>
        internal static HuffmanCode[] FixedDistanceCodes = new HuffmanCode[32];

        /// <summary>
        /// Decoding trees for both fixed codes, built once after both arrays are filled.
        /// </summary>
        internal static HuffmanTrees FixedTrees;

        #endregion

        /// <summary>
        /// Fills the fixed codes by the standard's four ranges: 0..143 get 8 bits counting up from
        /// 48, 144..255 get 9 bits from 400, 256..279 get 7 bits from 0, and 280..287 get 8 bits
        /// from 192. These match what AssignCanonicalCodes would derive from the lengths. The trees
        /// are built last because BuildTrees reads the finished arrays.
        /// </summary>
        static Deflate()
        {
            for (int i = 0; i <= 143; i++)
            {
                FixedLiteralLengthCodes[i].Code = 48 + i;
                FixedLiteralLengthCodes[i].Length = 8;
            }

            for (int i = 144; i <= 255; i++)
            {
                FixedLiteralLengthCodes[i].Code = 400 + i - 144;
                FixedLiteralLengthCodes[i].Length = 9;
            }

            for (int i = 256; i <= 279; i++)
            {
                FixedLiteralLengthCodes[i].Code = i - 256;
                FixedLiteralLengthCodes[i].Length = 7;
            }

            for (int i = 280; i <= 287; i++)
            {
                FixedLiteralLengthCodes[i].Code = 192 + i - 280;
                FixedLiteralLengthCodes[i].Length = 8;
            }

            for (int i = 0; i <= 31; i++)
            {
                FixedDistanceCodes[i].Code = i;
                FixedDistanceCodes[i].Length = 5;
            }

            FixedTrees = BuildTrees(FixedLiteralLengthCodes, FixedDistanceCodes);
        }

        #region Internal static methods

        /// <summary>
        /// Returns the sum of frequencies[i] * lengths[i], which is the Huffman-coded bits without
        /// extra bits. For example, frequencies {3,1} with lengths {1,2} give 5. lengths must be at
        /// least as long as frequencies.
        /// </summary>
        internal static int WeightedSum(int[] frequencies, int[] lengths)
        {
            int i = 0, limit = 0;
            while (i < frequencies.Length)
            {
                limit += (frequencies[i] * lengths[i++]);
            }
            return limit;
        }


        /// <summary>
        /// Computes the same sum with the fixed code lengths. The frequency arrays index the fixed
        /// arrays, so they may hold at most 288 and 32 entries.
        /// </summary>
        internal static int FixedTreeBitCount(int[] literalFrequencies, int[] distanceFrequencies)
        {
            int i = 0, limit = 0;
            int j = 0;

            while (i < literalFrequencies.Length) { limit += literalFrequencies[i] * FixedLiteralLengthCodes[i++].Length; }
            while (j < distanceFrequencies.Length) { limit += distanceFrequencies[j] * FixedDistanceCodes[j++].Length; }
            return limit;
        }

        /// <summary>
        /// Copies the lengths into fresh codes and assigns canonical code values. A length of 0
        /// marks an unused symbol, which keeps Code 0.
        /// </summary>
        internal static HuffmanCode[] CreateCodes(int[] lengths)
        {
            int i;
            HuffmanCode[] codes = new HuffmanCode[lengths.Length];
            for (i = 0; i < lengths.Length; i++)
                codes[i].Length = lengths[i];
            AssignCanonicalCodes(codes);
            return codes;
        }

        /// <summary>
        /// Assigns canonical codes: count codes per length, derive the first code of each length,
        /// then hand out consecutive values in symbol order. For lengths {2,1,3,3} the first codes
        /// are 0, 2 and 6, giving codes 2, 0, 6 and 7. codes must be non-empty because codes[0] is
        /// read first.
        /// </summary>
        internal static void AssignCanonicalCodes(HuffmanCode[] codes)
        {
            int bits = codes[0].Length;
            int i;

            for (i = 1; i < codes.Length; i++)
                if (codes[i].Length > bits)
                    bits = codes[i].Length;

            int[] bl_count = new int[bits + 1];

            for (i = 0; i < codes.Length; i++)
                ++bl_count[codes[i].Length];

            int[] next_code = new int[bits + 1];
            int code = 0;
            // Zero-length entries are unused symbols, so they must not push up the starting codes.
            bl_count[0] = 0;

            for (int j = 1; j <= bits; j++)
            {
                // The first code of length j is the first code of length j-1 plus the number of
                // codes of that length, shifted left one bit.
                code = (code + bl_count[j - 1]) << 1;
                next_code[j] = code;
            }

            for (int k = 0; k < codes.Length; k++)
            {
                int len = codes[k].Length;
                if (len != 0)
                {
                    codes[k].Code = next_code[len];
                    next_code[len]++;
                }
            }
        }


        /// <summary>
        /// Builds Deflate canonical Huffman trees.
        /// </summary>
        /// <param name="literalLengthCodes">Huffman codes for the literal/length alphabet.</param>
        /// <param name="distanceCodes">Huffman codes for the distance alphabet.</param>
        /// <returns>A <see cref="HuffmanTrees"/> structure containing the
        /// literal/length and distance Huffman trees defined by the given codes.</returns>
        internal static HuffmanTrees BuildTrees(HuffmanCode[] literalLengthCodes, HuffmanCode[] distanceCodes)
        {
            return new HuffmanTrees() { LiteralLengthTree = BuildTree(literalLengthCodes), DistanceTree = BuildTree(distanceCodes) };
        }

        /// <summary>
        /// Only codes with a nonzero length become leaves, and each leaf's symbol is its array
        /// index. With no used codes, the root is a non-leaf node whose children are both null.
        /// </summary>
        internal static HuffmanNode BuildTree(HuffmanCode[] codes)
        {
            int leafCount = 0;
            int i;

            Leaf[] leaves = new Leaf[codes.Length];
            for (i = 0; i < codes.Length; i++)
            {
                if (codes[i].Length > 0)
                {
                    Leaf node = new Leaf();
                    node.Code = codes[i];
                    node.Symbol = (ushort)i;
                    leaves[leafCount++] = node;
                }
            }
            return BuildNode(leaves, leafCount, 0, 0);
        }

        /// <summary>
        /// Recursively splits the leaves on the bit at position depth, reading each code from its
        /// most significant bit. A node becomes a leaf when the path code equals a leaf's full
        /// code. For code 6 with length 3 (binary 110), the leaf is reached by One, One, Zero at
        /// depth 3.
        /// </summary>
        private static HuffmanNode BuildNode(Leaf[] leaves, int count, int code, int depth)
        {
            int i;
            int zeroCount = 0, oneCount = 0;
            Leaf[] zeroLeaves = new Leaf[count];
            Leaf[] oneLeaves = new Leaf[count];

            HuffmanNode result = new HuffmanNode();
            result.IsLeaf = false;
            for (i = 0; i < count; i++)
            {
                Leaf node = leaves[i];
                if (node.Code.Length == depth && node.Code.Code == code)
                {
                    result.IsLeaf = true;
                    result.Symbol = node.Symbol;
                    continue;
                }
                // Selects bit number depth counted from the top of a Length-bit code.
                if (((node.Code.Code >> (node.Code.Length - depth - 1)) & 1) == 0)
                    zeroLeaves[zeroCount++] = node;
                else
                    oneLeaves[oneCount++] = node;
            }
            // Children are built only for non-leaf nodes. A null child means no remaining code
            // continues with that bit.
            if (!result.IsLeaf)
            {
                if (zeroCount > 0)
                    result.Zero = BuildNode(zeroLeaves, zeroCount, code << 1, depth + 1);

                if (oneCount > 0)
                    result.One = BuildNode(oneLeaves, oneCount, (code << 1) | 1, depth + 1);
            }

            return result;
        }

        #endregion

        /// <summary>
        /// Order in which a dynamic block header sends the lengths of the code-length code, as set
        /// by the Deflate standard.
        /// </summary>
        internal static readonly int[] CodeLengthOrder = { 16, 17, 18,
                                        0, 8, 7, 9, 6, 10, 5,
                                        11, 4, 12, 3, 13, 2,
                                        14, 1, 15 };

        #region Deflate tables

        /// <summary>
        /// Base match lengths for symbols 257..285, indexed by symbol minus 257. The table is
        /// ascending, which the binary searches below rely on.
        /// </summary>
        internal static readonly int[] LengthBase = { 3, 4, 5, 6, 7, 8, 9, 10, 11, 13, 15, 17, 19, 23, 27, 31,
                                35, 43, 51, 59, 67, 83, 99, 115, 131, 163, 195, 227, 258 };

        internal static readonly int[] LengthExtraBits = { 0, 0, 0, 0, 0, 0, 0, 0, 1, 1, 1, 1, 2, 2, 2, 2,
                                3, 3, 3, 3, 4, 4, 4, 4, 5, 5, 5, 5, 0 };

        /// <summary>
        /// Base distances for distance symbols 0..29, in ascending order.
        /// </summary>
        internal static readonly int[] DistanceBase = { 1, 2, 3, 4, 5, 7, 9, 13, 17, 25, 33, 49, 65, 97, 129, 193,
                                257, 385, 513, 769, 1025, 1537, 2049, 3073, 4097, 6145,
                                8193, 12289, 16385, 24577 };

        internal static readonly int[] DistanceExtraBits = { 0, 0, 0, 0, 1, 1, 2, 2, 3, 3, 4, 4, 5, 5, 6, 6,
                                7, 7, 8, 8, 9, 9, 10, 10, 11, 11, 12, 12, 13, 13};

        /// <summary>
        /// symbol must be in 257..285, or the table index falls outside the array.
        /// </summary>
        internal static void GetLengthBase(int symbol, out int baseLength, out int extraBits)
        {
            int ls_index = symbol - 257;
            baseLength = LengthBase[ls_index];
            extraBits = LengthExtraBits[ls_index];
        }

        /// <summary>
        /// Picks the largest base not above length: on a miss, ~index is the first larger entry, so
        /// one less is the right one. For length 20, base 19 is at index 12, giving symbol 269,
        /// extraValue 1 and extraBits 2. length must be in 3..258.
        /// </summary>
        internal static void GetLengthCode(int length, out int symbol, out int extraValue, out int extraBits)
        {
            int index = System.Array.BinarySearch(LengthBase, length);

            if (index < 0)
                index = ~index - 1;

            symbol = index + 257;

            extraValue = length - LengthBase[index];
            extraBits = LengthExtraBits[index];
        }

        /// <summary>
        /// Uses the same search as for lengths. For distance 100, base 97 is at index 13, giving
        /// symbol 13, extraValue 3 and extraBits 5. distance must be at least 1.
        /// </summary>
        internal static void GetDistanceCode(int distance, out int symbol, out int extraValue, out int extraBits)
        {
            int index = System.Array.BinarySearch(DistanceBase, distance);

            if (index < 0)
                index = ~index - 1;

            symbol = index;
            extraValue = distance - DistanceBase[index];
            extraBits = DistanceExtraBits[index];
        }

        internal static int[] ComputeCodeLengths(int[] frequencies, int maxBits)
        {
            return PackageMerge.CodeLengths(frequencies, maxBits);
        }

        /// <summary>
        /// Uses 15 bits, the Deflate maximum code length for literal/length and distance codes.
        /// </summary>
        internal static int[] ComputeCodeLengths(int[] frequencies)
        {
            return PackageMerge.CodeLengths(frequencies, 15);
        }

        /// <summary>
        /// Returns the extra bits after each repeat symbol: 16 repeats the previous length 3..6
        /// times, 17 gives 3..10 zeros, and 18 gives 11..138 zeros.
        /// </summary>
        internal static int GetRepeatExtraBits(int symbol)
        {
            switch (symbol)
            {
                case 16:
                    return 2;
                case 17:
                    return 3;
                case 18:
                    return 7;
                default:
                    return 0;
            }
        }

        #endregion

        #region RLE implementation

        /// <summary>
        /// Encodes count code lengths starting at offset into a flat stream. Each 16, 17 or 18 is
        /// followed by its extra value as the next element, and every other element is a length as
        /// it stands. For example, {0,0,0,0} becomes 17,1 and {5,5,5,5,5} becomes 5,16,1.
        /// </summary>
        internal static int[] RunLengthEncode(int[] lengths, int offset, int count)
        {
            IntBuffer output = new IntBuffer();

            int i = 0;
            while (i < count)
            {
                if (lengths[offset + i] == 0)
                {
                    int j = 0;
                    do
                    {
                        j++;
                    } while ((i + j < count) && (j < 138) && (lengths[offset + i + j] == 0));

                    // Runs of one or two zeros are shorter as plain zeros than as a repeat symbol
                    // plus its extra value.
                    if (j < 3)
                    {
                        if (j >= 1)
                            output.Add(0);

                        if (j >= 2)
                            output.Add(0);
                    }
                    else if (j < 11)
                    {
                        output.Add(17);
                        output.Add(j - 3);
                    }
                    else
                    {
                        output.Add(18);
                        output.Add(j - 11);
                    }
                    i += j;
                }
                else
                {
                    int length = lengths[offset + i++];
                    output.Add(length);

                    // Counts up to 6 copies of the length just emitted. With fewer than 3 nothing
                    // is consumed, so later passes emit those copies and may start repeats of
                    // their own.
                    int k = 0;
                    while (((i + k) < count) && (k < 6) && (lengths[offset + i + k] == length))
                        k++;

                    if (k >= 3)
                    {
                        output.Add(16);
                        output.Add(k - 3);
                        i += k;
                    }
                }
            }
            return output.ToArray();
        }

        #endregion

        private sealed class PackageMerge
        {
            #region Internal static methods

            /// <summary>
            /// Sorts a copy of the frequencies with their symbol indices carried along, so zero
            /// frequencies come first and are skipped. It computes lengths for the rest and
            /// scatters them back through symbols. Zero-frequency symbols get length 0, and a lone
            /// used symbol gets length 1 because a code needs at least one bit.
            /// </summary>
            internal static int[] CodeLengths(int[] frequencies, int maxBits)
            {
                int i;
                int[] sortedFrequencies;
                int j;

                int[] symbols = new int[frequencies.Length];
                for (i = 0; i < symbols.Length; i++)
                    symbols[i] = i;

                sortedFrequencies = new int[frequencies.Length];
                System.Array.Copy(frequencies, sortedFrequencies, frequencies.Length);
                System.Array.Sort(sortedFrequencies, symbols);

                for (i = 0; i < sortedFrequencies.Length; i++)
                    if (sortedFrequencies[i] != 0)
                        break;

                int[] nonZeroFrequencies = new int[sortedFrequencies.Length - i];
                System.Array.Copy(sortedFrequencies, i, nonZeroFrequencies, 0, nonZeroFrequencies.Length);

                int[] codeLengths;

                if (nonZeroFrequencies.Length == 0)
                    codeLengths = new int[0];
                else if (nonZeroFrequencies.Length == 1)
                    codeLengths = new int[] { 1 };
                else
                    codeLengths = LimitedCodeLengths(nonZeroFrequencies, maxBits);

                int[] final_codeLengths = new int[frequencies.Length];
                for (j = 0; j < codeLengths.Length; j++)
                    final_codeLengths[symbols[j + i]] = codeLengths[j];

                return final_codeLengths;
            }

            /// <summary>
            /// Runs package-merge. Level 0 is the sorted frequencies, and each later level merges
            /// the pairs packaged from the level before with the frequencies again. The backward
            /// pass takes the first 2(n-1) items of the top level. Each original taken adds a bit
            /// to its symbol, and each package taken asks for two more items one level down. For
            /// {1,1,2,4} with maxBits 2, level 1 is {1,1,2,2,4,6}, so every symbol gets length 2.
            /// </summary>
            private static int[] LimitedCodeLengths(int[] sortedFrequencies, int maxBits)
            {
                int losercount = sortedFrequencies.Length;
                int[][] mergedLevels = new int[maxBits][];
                int[] weights = new int[sortedFrequencies.Length / 2];
                int i, j;

                mergedLevels[0] = sortedFrequencies;

                for (i = 0; i < weights.Length; i++)
                    weights[i] = sortedFrequencies[i * 2] + sortedFrequencies[i * 2 + 1];

                for (i = 1; i < maxBits; i++)
                {
                    // Merge puts an original before a package of equal weight, so the backward
                    // pass can tell originals apart by value alone.
                    int[] combined_weights = Merge(weights, sortedFrequencies);
                    mergedLevels[i] = combined_weights;
                    weights = new int[combined_weights.Length / 2];
                    for (j = 0; j < weights.Length; j++)
                        weights[j] = combined_weights[j * 2] + combined_weights[j * 2 + 1];
                }

                int[] codeLengths = new int[losercount];
                losercount = sortedFrequencies.Length - 1;

                for (i = mergedLevels.Length - 1; i >= 0; i--)
                {
                    int[] level = mergedLevels[i];
                    int losers = 0;
                    int k = 0, h = 0;

                    for (; h < losercount * 2; h++)
                    {
                        if (k < sortedFrequencies.Length && sortedFrequencies[k] == level[h])
                        {
                            codeLengths[k]++;
                            k++;
                        }
                        else
                            losers++;
                    }

                    losercount = losers;
                }

                return codeLengths;
            }

            /// <summary>
            /// Merges two ascending arrays into one. On ties the element from b comes first.
            /// </summary>
            private static int[] Merge(int[] a, int[] b)
            {
                int[] c = new int[a.Length + b.Length];

                int aPos = 0;
                int bPos = 0;
                int cPos = 0;
                while (aPos < a.Length && bPos < b.Length)
                {
                    if (a[aPos] < b[bPos])
                        c[cPos++] = a[aPos++];
                    else
                        c[cPos++] = b[bPos++];
                }
                while (aPos < a.Length)
                    c[cPos++] = a[aPos++];

                while (bPos < b.Length)
                    c[cPos++] = b[bPos++];

                return c;
            }

            #endregion
        }

        /// <summary>
        /// Pairs a used code with its symbol index while the tree is built.
        /// </summary>
        private struct Leaf
        {
            internal HuffmanCode Code;
            internal ushort Symbol;
        }
    }
    /// <summary>
    /// Growable list of ints. It starts with room for 16 and doubles its capacity whenever it is
    /// full.
    /// </summary>
    internal sealed class IntBuffer
    {
        /// <summary>
        /// Creates a new instance of the <see cref="IntBuffer"/> class.
        /// </summary>
        public IntBuffer()
        {
            output = new int[16];
        }

        #region Public instance properties

        private int[] output;
        private int pos;

        /// <summary>
        /// Gets the number of integers in the internal buffer.
        /// </summary>
        public int Count
        {
            get { return pos; }
        }

        /// <summary>
        /// Gets the contents of the internal buffer at the specified index.
        /// </summary>		
        public int this[int index]
        {
            get { return output[index]; }
        }

        #endregion

        #region Public instance methods

        /// <summary>
        /// Adds a number onto the end of the buffer.
        /// </summary>
        public int Add(int n)
        {            
            if (pos == output.Length)
            {
                int[] tmp = new int[pos * 2];
                System.Array.Copy(output, 0, tmp, 0, pos);
                output = tmp;
            }
            output[pos] = n;
            // Returns the index at which n was stored.
            return pos++;
        }

        /// <summary>
        /// Copies the contents of the buffer to a new array.
        /// </summary>
        /// <returns>A new array of integers populated with the contents of the buffer.</returns>
        public int[] ToArray()
        {
            int[] rv = new int[pos];
            System.Array.Copy(output, 0, rv, 0, pos);
            return rv;
        }

        #endregion
    }

    /// <summary>
    /// Code holds Length bits, read from the most significant bit by BuildNode. A Length of 0 means
    /// the symbol is unused.
    /// </summary>
    internal struct HuffmanCode
    {
        internal int Code;
        internal int Length;
    }

    /// <summary>
    /// Node of a binary decoding tree: Zero and One follow the next input bit, and Symbol is
    /// meaningful only when IsLeaf is set.
    /// </summary>
    internal sealed class HuffmanNode
    {
        internal bool IsLeaf;
        internal ushort Symbol;
        internal HuffmanNode Zero;
        internal HuffmanNode One;
    }

    internal sealed class HuffmanTrees
    {
        internal HuffmanNode LiteralLengthTree;
        internal HuffmanNode DistanceTree;
    }
}
