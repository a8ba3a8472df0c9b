/*
 * Tracks a tiled scan over an area. It keeps a grid of AutoScanTileInfo records, each with a
 * one-based column and row, a stage position, an image name and scan results, plus counters for
 * the whole run. SetCapPosition marks which tiles lie wholly inside a circular cap and sets
 * ScanTotal. SetTileScanDetails then records results and advances TilesDone and ScansDone, from
 * which GetTileFilename reports progress. Callers pass zero-based column and row indexes, which
 * GetTileIndex maps to an array slot by a row-major guess, checked against the stored Col and Row.
 */
using System;
using System.Management;
using System.IO;
using System.Xml.Serialization;
using System.Collections;
using System.Drawing;

namespace FileManager
{
    /// <summary>
    /// Lightweight result for GetTilesViewedAndSelected, holding a zero-based column and row, the
    /// viewed flag and the selected-region count.
    /// </summary>
    public struct TileInfo
    {
        public int col;
        public int row;
        public bool viewed;
        public int regSelected;

        public TileInfo(int c, int r, bool b, int s)
        {
            col = c;
            row = r;
            viewed = b;
            regSelected = s;
        }
    }

    [Serializable()]
    public class TiledAutoScanSerializer
    {
        [XmlElement]
        public string ScanName;
        [XmlElement]
        public string TrainFile;
        [XmlElement]
        public string ImageFolder;

        [XmlElement]
        public float StartX;
        [XmlElement]
        public float StartY;
        [XmlElement]
        public float AreaWidth;
        [XmlElement]
        public float AreaHeight;
        [XmlElement]
        public float TileWidth;
        [XmlElement]
        public float TileHeight;

        [XmlElement]
        public int TileRows;
        [XmlElement]
        public int TileCols;
        [XmlElement]
        public int ScanTotal;
        [XmlElement]
        public int ScansDone;
        [XmlElement]
        public int TilesDone;
        [XmlElement]
        public int Completed;

        [XmlElement]
        public int CapID;
        [XmlElement]
        public float CapX;
        [XmlElement]
        public float CapY;
        [XmlElement]
        public float CapRadius;

        [XmlElement]
        public Point StartPoint;
        [XmlElement]
        public Point EndPoint;
        [XmlElement]
        public int CurrentRow;
        [XmlElement]
        public int CurrentCol;

        [XmlElement]
        public AutoScanTileInfo[] TileData;

        /// <summary>
        /// Stores the cap, then sets AutoScan on every tile: 1 when all four corners lie strictly
        /// inside the circle, else 0. ScanTotal becomes the number of 1s. Example: with the cap at
        /// (0,0), radius 10 and 5 by 5 tiles, the tile at (0,0) has far corner (5,5), and 50 &lt;
        /// 100, so it scans. The tile at (5,5) has corner (10,10), and 200 &gt;= 100, so it does
        /// not.
        /// </summary>
        public void SetCapPosition(int capID, PointF capPos, float capRadius)
        {
            CapID = capID;
            CapX = capPos.X;
            CapY = capPos.Y;
            CapRadius = capRadius;

            // Squared once, so the corner tests compare squared distances without taking a square
            // root.
            float r2 = capRadius * capRadius;

            ScanTotal = 0;
            int n = 0;
            SizeF tileSize = new SizeF(TileWidth, TileHeight);
            foreach (AutoScanTileInfo t in TileData)
            {
                n = RectangleInCircle(t.X, t.Y, tileSize, capPos, r2);
                t.AutoScan = n;
                if (t.AutoScan == 1)
                    ScanTotal++;
            }
        }

        /// <summary>
        /// TilesDone grows on every call, even when the tile is not found. ScansDone grows only for
        /// a found tile marked for auto-scan, and repeated calls for one tile count again each
        /// time. Returns the tile's own result, or false if no tile matches.
        /// </summary>
        public bool SetTileScanDetails(int colIndex, int rowIndex,
            int done, int frIndex, int ROIs, float timeTaken, float zPos)
        {
            bool bok = false;
            TilesDone++;

            int i = 0;
            if (GetTileIndex(colIndex, rowIndex, out i) == true)
            {
                bok = TileData[i].SetTileScanDetails(done, frIndex, ROIs, timeTaken, zPos);
                if (TileData[i].AutoScan == 1)
                    ScansDone++;
            }

            return bok;
        }

        /// <summary>
        /// Stores the region count and marks the tile viewed; returns true whether or not the tile
        /// exists.
        /// </summary>
        public bool SetTileSelectedRegions(int colIndex, int rowIndex,
            int count)
        {
            int i = 0;
            if (GetTileIndex(colIndex, rowIndex, out i) == true)
            {
                TileData[i].ROI_S = count;
                TileData[i].Viewed = 1;
            }
            return true;
        }

        /// <summary>
        /// Collects every viewed tile, turning the stored one-based Col and Row back into
        /// zero-based indexes for TileInfo; always returns true.
        /// </summary>
        public bool  GetTilesViewedAndSelected(out ArrayList tiles)
        {
            tiles = new ArrayList();
            foreach (AutoScanTileInfo ats in TileData)
            {
                if (ats.Viewed == 1)
                {
                    TileInfo ti = new TileInfo(ats.Col - 1, ats.Row - 1, ats.Viewed == 1, ats.ROI_S);
                    tiles.Add(ti);
                }
            }
            return true;
        }

        /// <summary>
        /// Counts the tiles with at least one selected region, whatever their viewed flag.
        /// </summary>
        public int GetTilesWithSelectedRegions()
        {
            int n = 0;
            foreach (AutoScanTileInfo ats in TileData)
            {
                if (ats.ROI_S > 0)
                    n++;
            }
            return n;
        }

        /// <summary>
        /// Returns true only when the tile is found, was scanned (Scanned is 1) and is marked for
        /// auto-scan. The outputs are filled whenever the tile is found, and reading it also marks
        /// the tile viewed. A missing tile leaves frIndex and toIndex at -1.
        /// </summary>
        public bool GetTileScanDetails(int colIndex, int rowIndex,
            out int frIndex, out int toIndex, out int selected)
        {
            bool bok = false;
            bool bscan = false;
            frIndex = -1;
            toIndex = -1;
            selected = 0;

            string filename = "";
            float tScan = 0f;
            float zPos = 0f;

            int i = 0;
            if (GetTileIndex(colIndex, rowIndex, out i) == true)
            {
                bok = TileData[i].GetTileScanDetails(out filename, out bscan, out frIndex, out toIndex, out tScan, out zPos, out selected);
                // CurrentCol and CurrentRow are stored one-based, like the tiles' Col and Row.
                CurrentCol = colIndex + 1;
                CurrentRow = rowIndex + 1;
            }

            // Return only things to scan if successful
            if (bok == true)
                return bscan;

            return false;
        }

        /// <summary>
        /// The progress counts are filled even when the tile is missing. Example: 4 by 3 tiles with
        /// TilesDone 5 give tilesLeft 7, and ScanTotal 8 with ScansDone 3 gives scansLeft 5.
        /// Returns an empty string when no tile matches.
        /// </summary>
        public string GetTileFilename(int colIndex, int rowIndex,
            out bool ToScan, out int scansDone, out int scansLeft, out int tilesLeft)
        {
            string filename = "";
            ToScan = false;
            scansDone = ScansDone;
            scansLeft = (ScanTotal - ScansDone);
            tilesLeft = (TileCols * TileRows) - TilesDone;

            int i = 0;
            if (GetTileIndex(colIndex, rowIndex, out i) == true)
            {
                filename = TileData[i].Image;
                ToScan = (TileData[i].AutoScan == 1);
                CurrentCol = colIndex + 1;
                CurrentRow = rowIndex + 1;
            }
            return filename;
        }

        /// <summary>
        /// Finds the array slot for zero-based indexes, assuming tiles are stored row by row.
        /// Example: TileCols 4, colIndex 2 and rowIndex 1 give slot 6, which must hold Col 3, Row
        /// 2; if it does not, the whole array is searched. A guess outside the array returns false
        /// without a search.
        /// </summary>
        private bool GetTileIndex(int colIndex, int rowIndex, out int index)
        {
            index = 0;
            if ((colIndex < 0) || (rowIndex < 0))
                return false;

            bool bok = true;

            // Get quick version of location in tile array
            int col = colIndex+1;
            int row = rowIndex+1;
            index = colIndex + (rowIndex * TileCols);
            if ((index < 0) || (index >= TileData.Length))
                return false;
           
            if ((TileData[index].Row != row) ||
                (TileData[index].Col != col))
            {
                // Verify that this is the correct tile
                bok = false;
                index = 0;
                while (index < TileData.Length)
                {
                    if ((TileData[index].Row == row) && (TileData[index].Col == col))
                    {
                        bok = true;
                        break;
                    }
                    index++;
                }
            }
            return bok;
        }

        /// <summary>
        /// Returns 1 only if all four corners are inside the circle, taking (x, y) as one corner
        /// and adding the width and height for the others. A circle is convex, so the whole
        /// rectangle is then inside.
        /// </summary>
        private int RectangleInCircle(float x, float y, SizeF tileSize, PointF capPos, float rSq)
        {
            if (PointInCircle(x, y, capPos.X, capPos.Y, rSq) == false)
                return 0;

            if (PointInCircle(x + tileSize.Width, y, capPos.X, capPos.Y, rSq) == false)
                return 0;

            if (PointInCircle(x, y + tileSize.Height, capPos.X, capPos.Y, rSq) == false)
                return 0;

            if (PointInCircle(x + tileSize.Width, y + tileSize.Height, capPos.X, capPos.Y, rSq) == false)
                return 0;

            return 1;
        }

        private bool PointInCircle(float x0, float y0, float cx, float cy, float rSq)
        {
            float x = x0 - cx;
            float y = y0 - cy;

            x *= x;
            y *= y;

            // The comparison is strict, so a corner exactly on the rim counts as outside.
            if ((x + y) < rSq)
                return true;

            return false;
        }

        /// <summary>
        /// Builds a name from the current date in yyyyMMdd form plus a three-digit counter starting
        /// at 001, taking the first name with no matching .xml file in imgFolder. imgFolder is
        /// joined by plain concatenation, so it needs a trailing separator. If no free name is
        /// found, the last one tried is returned, with counter 1000 written as four digits.
        /// </summary>
        private string GetScanName(string imgFolder)
        {
            string filename = "";

            // Create a filename based on the time of day:
            int index = 0;
            DateTime t = DateTime.Now;
            string name = t.ToString("yyyyMMdd");

            while (index < 1000)
            {
                index++;
                filename = name + index.ToString("000");

                if (File.Exists(imgFolder + filename + ".xml") == false)
                    break;
            }
            return filename;
        }

    }


    // Tile Info Data
    public class AutoScanTileInfo
    {
        [XmlElement]
        public string Image = "";
        [XmlElement]
        public int Col = 0;
        [XmlElement]
        public int Row = 0;
        [XmlElement]
        public float X = 0f;
        [XmlElement]
        public float Y = 0f;
        [XmlElement]
        public float ZPos = 0f;
        /// <summary>
        /// Defaults to 1, so a tile counts as an auto-scan target until SetCapPosition recomputes
        /// the flag.
        /// </summary>
        [XmlElement]
        public int AutoScan = 1;
        [XmlElement]
        public int Scanned = 0;
        [XmlElement]
        public int ScanTime = 0;
        [XmlElement]
        public int ROI_P = 0; // Live path index of 1st region for this tile
        [XmlElement]
        public int ROI_F = 0; // Live path number of points in this tile
        [XmlElement]
        public int ROI_S = 0; // Number of selected regions found.
        [XmlElement]
        public int Viewed = 0; // 1 if this tile was seen or selected.

        public AutoScanTileInfo()
        {
        }

        /// <summary>
        /// Turns zero-based indexes into the stored one-based Col and Row and names the image after
        /// the scan. Example: colIndex 2 and rowIndex 1 with scan name S give Image S-c3r2.jpeg.
        /// Always returns true.
        /// </summary>
        public bool SetTileLocations(int colIndex, int rowIndex,
            float sx, float sy, string ScanName)
        {
            Col = colIndex + 1;
            Row = rowIndex + 1;
            X = sx;
            Y = sy;
            Image = ScanName + GetTileFilename(Col, Row);
            return true;
        }

        public bool SetTileScanDetails(int done, int frIndex, int ROIs, float scanTime, float zPos)
        {
            Scanned = done;
            // The scan time is truncated to a whole number when stored.
            ScanTime = (int)scanTime;
            ZPos = zPos;
            ROI_P = frIndex;
            // ROI_F is recorded only for auto-scan tiles; other tiles keep their previous count.
            if (AutoScan == 1)
                ROI_F = ROIs;

            return true;
        }

        /// <summary>
        /// toIndex is the last region index: ROI_P 10 with ROI_F 3 gives 12, and with ROI_F 0 it is
        /// one below fromIndex. Reading the details marks the tile viewed.
        /// </summary>
        public bool GetTileScanDetails(out string filename, out bool done,
            out int fromIndex, out int toIndex, out float scanTime, out float zPos, out int selected)
        {
            filename = Image;
            done = ((Scanned == 1) && (AutoScan == 1));
            scanTime = ScanTime;
            zPos = ZPos;
            fromIndex = ROI_P;
            toIndex = ROI_P + ROI_F - 1;
            selected = ROI_S;
            Viewed = 1;
            return true;
        }

        private string GetTileFilename(int col, int row)
        {
            // The #0 format writes the number without padding, so column 12 gives c12.
            string name = string.Format("-c{0}r{1}.jpeg", col.ToString("#0"), row.ToString("#0"));
            return name;
        }
    }

}
