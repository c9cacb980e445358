/*
 * Maps flex-layout main and cross axes onto the edges, center and sizes of a BoxModel component,
 * so layout code can read and write start, end, center and size without caring whether it runs
 * horizontally or vertically. Subclasses supply mainAxis, and crossAxis is derived from it by
 * swapping Row and Column while keeping any reversal. Every accessor goes through boxModel, which
 * finds or adds the BoxModel on the same GameObject on first use and caches it. Reversal only
 * changes which edge counts as start and which as end; the center and size accessors treat
 * reversed and plain axes alike.
 */
using UnityEngine;
using System;

public abstract class FlexableObject : MonoBehaviour {
#region Members
  public enum FlexDirection {
    Row,
    ReversedRow, // unlike ReversedRow in HTML FlexBox, it simply reversed row-oriented main axis
    Column,
    ReversedColumn
  }
  /// <summary>
  /// Cache filled by the boxModel accessor; subclasses reading this field directly may see null
  /// until boxModel has been accessed once.
  /// </summary>
  protected BoxModel _boxModel;
#endregion

#region Abstract functions
  public abstract FlexDirection mainAxis { get; set; }
#endregion

#region Properties
  /// <summary>
  /// Keeps the reversal flag and turns the axis, so ReversedRow gives ReversedColumn and crossStart
  /// then reads bottom. The default branch is reached only by a FlexDirection value outside the
  /// four named members.
  /// </summary>
  protected FlexDirection crossAxis {
    get {
      switch (mainAxis) {
      case FlexDirection.Row:
        return FlexDirection.Column;
      case FlexDirection.Column:
        return FlexDirection.Row;
      case FlexDirection.ReversedRow:
        return FlexDirection.ReversedColumn;
      case FlexDirection.ReversedColumn:
        return FlexDirection.ReversedRow;
      default:
        throw new UnassignedReferenceException("Unexpected FlexDirection.");
      }
    }
  }
#endregion

#region Accessors
  /// <summary>
  /// The first call tries GetComponent and, if there is no BoxModel, adds one, so callers never get
  /// null. Because Unity's == treats a destroyed component as null, a BoxModel destroyed later is
  /// looked up or added again on the next access.
  /// </summary>
  public BoxModel boxModel {
    get {
      if (_boxModel == null) {
        _boxModel = GetComponent<BoxModel>();
        if (_boxModel == null) {
          _boxModel = gameObject.AddComponent<BoxModel>();
        }
      }
      return _boxModel;
    }
  }

  /// <summary>
  /// Edge table: Row reads left, ReversedRow right, Column top and ReversedColumn bottom. The
  /// setter writes to the same edge but has no default branch, so a value outside the enum is
  /// silently ignored rather than thrown.
  /// </summary>
  public float mainStart {
    get {
      switch (mainAxis) {
        case FlexDirection.Row:
          return boxModel.left;
        case FlexDirection.ReversedRow:
          return boxModel.right;
        case FlexDirection.Column:
          return boxModel.top;
        case FlexDirection.ReversedColumn:
          return boxModel.bottom;
        default:
          throw new UnassignedReferenceException("Unexpected FlexDirection.");
      }
    }
    set {
      switch (mainAxis) {
        case FlexDirection.Row:
          boxModel.left = value;
          break;
        case FlexDirection.ReversedRow:
          boxModel.right = value;
          break;
        case FlexDirection.Column:
          boxModel.top = value;
          break;
        case FlexDirection.ReversedColumn:
          boxModel.bottom = value;
          break;
      }
    }
  }

  /// <summary>
  /// Both reversed and plain axes use the same component of containerCenter, since reversal does
  /// not move the center.
  /// </summary>
  public float mainCenter {
    get {
      switch (mainAxis) {
      case FlexDirection.Row:
      case FlexDirection.ReversedRow:
        return boxModel.containerCenter.x;
      case FlexDirection.Column:
      case FlexDirection.ReversedColumn:
        return boxModel.containerCenter.y;
      default:
        throw new UnassignedReferenceException("Unexpected FlexDirection.");
      }
    }
    set {
      // Vector2 is a struct returned by value, so the whole vector is rebuilt and assigned back
      // with the other component kept; for example, center (3, 7) on a Column axis set to 10
      // becomes (3, 10).
      Vector2 center = boxModel.containerCenter;
      switch (mainAxis) {
      case FlexDirection.Row:
      case FlexDirection.ReversedRow:
        boxModel.containerCenter = new Vector2(value, center.y);
        break;
      case FlexDirection.Column:
      case FlexDirection.ReversedColumn:
        boxModel.containerCenter = new Vector2(center.x, value);
        break;
      }
    }
  }

  /// <summary>
  /// Mirror of mainStart: Row ends at right, ReversedRow at left, Column at bottom and
  /// ReversedColumn at top, so start and end of one axis always name opposite edges.
  /// </summary>
  public float mainEnd {
    get {
      switch (mainAxis) {
      case FlexDirection.Row:
        return boxModel.right;
      case FlexDirection.ReversedRow:
        return boxModel.left;
      case FlexDirection.Column:
        return boxModel.bottom;
      case FlexDirection.ReversedColumn:
        return boxModel.top;
      default:
        throw new UnassignedReferenceException("Unexpected FlexDirection.");
      }
    }
    set {
      switch (mainAxis) {
      case FlexDirection.Row:
        boxModel.right = value;
        break;
      case FlexDirection.ReversedRow:
        boxModel.left = value;
        break;
      case FlexDirection.Column:
        boxModel.bottom = value;
        break;
      case FlexDirection.ReversedColumn:
        boxModel.top = value;
        break;
      }
    }
  }

  /// <summary>
  /// Virtual so subclasses can change how size is measured; the base reads containerSize.x for rows
  /// and .y for columns, so containerSize (200, 50) gives 200 for ReversedRow.
  /// </summary>
  public virtual float mainSize {
    get {
      switch (mainAxis) {
      case FlexDirection.Row:
      case FlexDirection.ReversedRow:
        return boxModel.containerSize.x;
      case FlexDirection.Column:
      case FlexDirection.ReversedColumn:
        return boxModel.containerSize.y;
      default:
        throw new UnassignedReferenceException("Unexpected FlexDirection.");
      }
    }
    set {
      switch (mainAxis) {
      case FlexDirection.Row:
      case FlexDirection.ReversedRow:
        boxModel.containerSize = new Vector2(value, boxModel.containerSize.y);
        break;
      case FlexDirection.Column:
      case FlexDirection.ReversedColumn:
        boxModel.containerSize = new Vector2(boxModel.containerSize.x, value);
        break;
      }
    }
  }

  /// <summary>
  /// Same pattern as mainSize but on innerSize, and not virtual; the setter rebuilds the vector so
  /// the cross component is kept.
  /// </summary>
  public float mainInnerSize {
    get {
      switch (mainAxis) {
      case FlexDirection.Row:
      case FlexDirection.ReversedRow:
        return boxModel.innerSize.x;
      case FlexDirection.Column:
      case FlexDirection.ReversedColumn:
        return boxModel.innerSize.y;
      default:
        throw new UnassignedReferenceException("Unexpected FlexDirection.");
      }
    }
    set {
      switch (mainAxis) {
      case FlexDirection.Row:
      case FlexDirection.ReversedRow:
        boxModel.innerSize = new Vector2(value, boxModel.innerSize.y);
        break;
      case FlexDirection.Column:
      case FlexDirection.ReversedColumn:
        boxModel.innerSize = new Vector2(boxModel.innerSize.x, value);
        break;
      }
    }
  }

  /// <summary>
  /// Applies the mainStart edge table to crossAxis, so for a Row object this reads top. These cross
  /// accessors throw InvalidOperationException where the main ones throw
  /// UnassignedReferenceException, so a caller catching one type does not catch the other.
  /// </summary>
  public float crossStart {
    get {
      switch (crossAxis) {
      case FlexDirection.Row:
        return boxModel.left;
      case FlexDirection.ReversedRow:
        return boxModel.right;
      case FlexDirection.Column:
        return boxModel.top;
      case FlexDirection.ReversedColumn:
        return boxModel.bottom;
      default:
        throw new InvalidOperationException("Unexpected FlexDirection.");
      }
    }
    set {
      switch (crossAxis) {
      case FlexDirection.Row:
        boxModel.left = value;
        break;
      case FlexDirection.ReversedRow:
        boxModel.right = value;
        break;
      case FlexDirection.Column:
        boxModel.top = value;
        break;
      case FlexDirection.ReversedColumn:
        boxModel.bottom = value;
        break;
      }
    }
  }

  /// <summary>
  /// Reads and writes the containerCenter component not used by mainCenter, so setting mainCenter
  /// and then crossCenter changes both components independently.
  /// </summary>
  public float crossCenter {
    get {
      switch (crossAxis) {
      case FlexDirection.Row:
      case FlexDirection.ReversedRow:
        return boxModel.containerCenter.x;
      case FlexDirection.Column:
      case FlexDirection.ReversedColumn:
        return boxModel.containerCenter.y;
      default:
        throw new InvalidOperationException("Unexpected FlexDirection.");
      }
    }
    set {
      Vector2 center = boxModel.containerCenter;
      switch (crossAxis) {
      case FlexDirection.Row:
      case FlexDirection.ReversedRow:
        boxModel.containerCenter = new Vector2(value, center.y);
        break;
      case FlexDirection.Column:
      case FlexDirection.ReversedColumn:
        boxModel.containerCenter = new Vector2(center.x, value);
        break;
      }
    }
  }

  /// <summary>
  /// Edge opposite crossStart on the cross axis; for a ReversedRow object crossAxis is
  /// ReversedColumn, so this reads top.
  /// </summary>
  public float crossEnd {
    get {
      switch (crossAxis) {
      case FlexDirection.Row:
        return boxModel.right;
      case FlexDirection.ReversedRow:
        return boxModel.left;
      case FlexDirection.Column:
        return boxModel.bottom;
      case FlexDirection.ReversedColumn:
        return boxModel.top;
      default:
        throw new InvalidOperationException("Unexpected FlexDirection.");
      }
    }
    set {
      switch (crossAxis) {
      case FlexDirection.Row:
        boxModel.right = value;
        break;
      case FlexDirection.ReversedRow:
        boxModel.left = value;
        break;
      case FlexDirection.Column:
        boxModel.bottom = value;
        break;
      case FlexDirection.ReversedColumn:
        boxModel.top = value;
        break;
      }
    }
  }

  /// <summary>
  /// Virtual like mainSize; for any valid mainAxis this uses the containerSize component that
  /// mainSize does not, so for containerSize (200, 50) and a Row axis it returns 50.
  /// </summary>
  public virtual float crossSize {
    get {
      switch (crossAxis) {
      case FlexDirection.Row:
      case FlexDirection.ReversedRow:
        return boxModel.containerSize.x;
      case FlexDirection.Column:
      case FlexDirection.ReversedColumn:
        return boxModel.containerSize.y;
      default:
        throw new InvalidOperationException("Unexpected FlexDirection.");
      }
    }
    set {
      switch (crossAxis) {
      case FlexDirection.Row:
      case FlexDirection.ReversedRow:
        boxModel.containerSize = new Vector2(value, boxModel.containerSize.y);
        break;
      case FlexDirection.Column:
      case FlexDirection.ReversedColumn:
        boxModel.containerSize = new Vector2(boxModel.containerSize.x, value);
        break;
      }
    }
  }

  /// <summary>
  /// The cross counterpart of mainInnerSize on innerSize; the setter changes only the cross
  /// component and keeps the main one.
  /// </summary>
  public float crossInnerSize {
    get {
      switch (crossAxis) {
      case FlexDirection.Row:
      case FlexDirection.ReversedRow:
        return boxModel.innerSize.x;
      case FlexDirection.Column:
      case FlexDirection.ReversedColumn:
        return boxModel.innerSize.y;
      default:
        throw new InvalidOperationException("Unexpected FlexDirection.");
      }
    }
    set {
      switch (crossAxis) {
      case FlexDirection.Row:
      case FlexDirection.ReversedRow:
        boxModel.innerSize = new Vector2(value, boxModel.innerSize.y);
        break;
      case FlexDirection.Column:
      case FlexDirection.ReversedColumn:
        boxModel.innerSize = new Vector2(boxModel.innerSize.x, value);
        break;
      }
    }
  }
#endregion
}
