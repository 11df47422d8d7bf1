/*
 * Holds the 8×8 game board: cell world positions are computed once in Awake, and a parallel array
 * holds the chips placed through SetChip. Lookups accept either column/row or a Pos2 whose x is
 * the column and y the row. The Find methods add positions to lists the caller passes in, skipping
 * entries already present, so results build up across calls. FindAroundChipPos flood-fills
 * same-coloured neighbours, and the bonus methods collect cells hit by a bomb or a row/column
 * line, leaving out closed chips.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Сетка ячеек игрового поля.
/// </summary>
public class Grid : MonoBehaviour
{
    public const int CELL_COL = 8;
    public const int CELL_ROW = 8;
    /// <summary>
    /// Equals 8 × 8 but is not derived from CELL_COL and CELL_ROW, so it must be changed together
    /// with them.
    /// </summary>
    public const int CELL_COUNT = 64;
    public static readonly Vector3 CENTER_POSITION = new Vector3(0, 25, 0);

    /// <summary>
    /// Indexed [col, row] and null until SetChip fills a cell. The Find methods read IsClose or
    /// ColorType on every in-range cell they test, so those cells must already hold chips.
    /// </summary>
    private ChipObject[,] chips = new ChipObject[CELL_COL, CELL_ROW];
    private Cell[,] cells = new Cell[CELL_COL, CELL_ROW];

    private void Awake()
    {
        var pos = new Vector3();
        for (var col = 0; col < Grid.CELL_COL; col++)
        {
            for (var row = 0; row < Grid.CELL_ROW; row++)
            {
                // Преобразую проекцию в вид с родителем
                pos.x = (col + 1) * Cell.WIDTH - (Cell.WIDTH / 2.0f);
                // Row 0 is the top and column 0 the left, with the local origin at the board's
                // bottom-left corner. Column 0 gives x = 0.5·WIDTH and column 7 gives 7.5·WIDTH.
                // Row 0 gives y = 8·HEIGHT − 0.5·HEIGHT = 7.5·HEIGHT, and row 7 gives 0.5·HEIGHT.
                pos.y = ((Grid.CELL_ROW - row) * Cell.HEIGHT) - (Cell.HEIGHT / 2.0f);
                pos.z = 0;
                // Converted to world space once; the cached positions are not recomputed if the
                // Grid transform moves later.
                pos = transform.TransformPoint(pos);

                // Создание ячейки
                var cell = new Cell(pos, new Pos2(col, row));
                cells[col, row] = cell;
            }
        }
    }

    /// <summary>
    /// Получает позицию в мире по номеру ячейки.
    /// </summary>
    public Vector3 GetCellPosition(int col, int row)
    {
        // No bounds check: a column or row outside 0..7 throws IndexOutOfRangeException.
        return cells[col, row].position;
    }

    /// <summary>
    /// Получает позицию в мире по номеру ячейки.
    /// </summary>
    public Vector3 GetCellPosition(Pos2 pos)
    {
        return GetCellPosition(pos.x, pos.y);
    }

    //--------------------------------------------------------------------------

    /// <summary>
    /// Задает фишку в ячейку.
    /// </summary>
    public void SetChip(ChipObject value, int col, int row)
    {
        // Игровое поле и поле с фишками совпадают.
        chips[col, row] = value;
    }

    /// <summary>
    /// Задает фишку в ячейку.
    /// </summary>
    public void SetChip(ChipObject value, Pos2 pos)
    {
        SetChip(value, pos.x, pos.y);
    }

    /// <summary>
    /// Получает фишку в ячейке.
    /// </summary>
    public ChipObject GetChip(int col, int row)
    {
        return chips[col, row];
    }

    /// <summary>
    /// Получает фишку в ячейке.
    /// </summary>
    public ChipObject GetChip(Pos2 pos)
    {
        return GetChip(pos.x, pos.y);
    }

    //--------------------------------------------------------------------------

    /// <summary>
    /// Находит позиции бонусных фишек на игровом поле.
    /// </summary>
    public void FindBonusBombChipPos(Pos2 pos, ref List<Pos2> findChipPos, ref List<Pos2> bonusChipPos)
    {
        Pos2 buff = pos;

        buff.x--;
        // A bomb covers the four orthogonal neighbours, not diagonals. Each neighbour is added
        // only if it is on the board, in neither list, and its chip is not closed. At pos (0,3) at
        // most (1,3), (0,2) and (0,4) are added.
        if ((buff.x >= 0 && buff.x < Grid.CELL_COL) && !findChipPos.Contains(buff) && !bonusChipPos.Contains(buff) && !GetChip(buff).IsClose)
        {
            bonusChipPos.Add(buff);
        }

        buff = pos;
        buff.x++;
        if ((buff.x >= 0 && buff.x < Grid.CELL_COL) && !findChipPos.Contains(buff) && !bonusChipPos.Contains(buff) && !GetChip(buff).IsClose)
        {
            bonusChipPos.Add(buff);
        }

        buff = pos;
        buff.y--;
        if ((buff.y >= 0 && buff.y < Grid.CELL_ROW) && !findChipPos.Contains(buff) && !bonusChipPos.Contains(buff) && !GetChip(buff).IsClose)
        {
            bonusChipPos.Add(buff);
        }

        buff = pos;
        buff.y++;
        if ((buff.y >= 0 && buff.y < Grid.CELL_ROW) && !findChipPos.Contains(buff) && !bonusChipPos.Contains(buff) && !GetChip(buff).IsClose)
        {
            bonusChipPos.Add(buff);
        }
    }

    /// <summary>
    /// Находит позиции бонусных фишек на игровом поле.
    /// </summary>
    public void FindBonusLineHortChipPos(Pos2 pos, ref List<Pos2> findChipPos, ref List<Pos2> bonusChipPos)
    {
        var buff = pos;

        // Scans the whole row pos.y, including pos itself, which is skipped only if already in one
        // of the lists. The range test always passes here because i stays within 0..7.
        for (var i = 0; i < Grid.CELL_COL; i++)
        {
            buff.x = i;

            if ((buff.x >= 0 && buff.x < Grid.CELL_COL) && !findChipPos.Contains(buff) && !bonusChipPos.Contains(buff) && !GetChip(buff).IsClose)
            {
                bonusChipPos.Add(buff);
            }
        }
    }

    /// <summary>
    /// Находит позиции бонусных фишек на игровом поле.
    /// </summary>
    public void FindBonusLineVertChipPos(Pos2 pos, ref List<Pos2> findChipPos, ref List<Pos2> bonusChipPos)
    {
        var buff = pos;

        // Same as the row scan, for every row of column pos.x.
        for (int i = 0; i < Grid.CELL_ROW; i++)
        {
            buff.y = i;

            if ((buff.y >= 0 && buff.y < Grid.CELL_ROW) && !findChipPos.Contains(buff) && !bonusChipPos.Contains(buff) && !GetChip(buff).IsClose)
            {
                bonusChipPos.Add(buff);
            }
        }
    }

    //--------------------------------------------------------------------------

    /// <summary>
    /// Ищет соседние фишки.
    /// </summary>
    public void FindAroundChipPos(Pos2 pos, E_ColorType colorType, ref List<Pos2> userChipPos, ref List<Pos2> findChipPos)
    {
        // Depth-first flood fill. Each matching neighbour is added to findChipPos before
        // recursing, and the Contains test then stops it being visited twice. Positions in
        // userChipPos are never added, and pos itself is not added by this method. Recursion depth
        // is bounded by the 64 cells.
        var buff = pos;

        buff.x--;
        // Only colour is compared here; closed chips are not filtered out, unlike in the bonus
        // searches.
        if ((buff.x >= 0 && buff.x < Grid.CELL_COL) && !userChipPos.Contains(buff) && !findChipPos.Contains(buff) && (GetChip(buff).ColorType == colorType))
        {
            findChipPos.Add(buff);
            FindAroundChipPos(buff, colorType, ref userChipPos, ref findChipPos);
        }

        buff = pos;
        buff.x++;
        if ((buff.x >= 0 && buff.x < Grid.CELL_COL) && !userChipPos.Contains(buff) && !findChipPos.Contains(buff) && (GetChip(buff).ColorType == colorType))
        {
            findChipPos.Add(buff);
            FindAroundChipPos(buff, colorType, ref userChipPos, ref findChipPos);
        }

        buff = pos;
        buff.y--;
        if ((buff.y >= 0 && buff.y < Grid.CELL_ROW) && !userChipPos.Contains(buff) && !findChipPos.Contains(buff) && (GetChip(buff).ColorType == colorType))
        {
            findChipPos.Add(buff);
            FindAroundChipPos(buff, colorType, ref userChipPos, ref findChipPos);
        }

        buff = pos;
        buff.y++;
        if ((buff.y >= 0 && buff.y < Grid.CELL_ROW) && !userChipPos.Contains(buff) && !findChipPos.Contains(buff) && (GetChip(buff).ColorType == colorType))
        {
            findChipPos.Add(buff);
            FindAroundChipPos(buff, colorType, ref userChipPos, ref findChipPos);
        }
    }
}
