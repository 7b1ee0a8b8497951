/*
 * Answers elevation queries against the TIN surfaces of the model's design files, and raises
 * SurfaceChanged when files holding TINs are added, removed, reset, loaded or toggled on the map.
 * A query converts the point into each file's coordinate system and tries visible TINs whose
 * bounding box contains it. The triangle under the point is found through a per-TIN spatial tree
 * built on first use. The last triangle hit in each TIN is tried first, and after a miss, cached
 * trees for TINs whose design file has left the model are dropped.
 */
using valtaZo.Sylar.Infrastructure;
using Microsoft.Practices.Prism.Events;
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Windows;
using System.Windows.Media.Media3D;

namespace valtaZo.Sylar.Modules.MachineGuidance
{
  public class ElevationService : IElevationService
  {
    public event EventHandler SurfaceChanged;

    /// <summary>
    /// Later design files and later TINs take precedence because both lists are walked in reverse,
    /// and the first TIN that yields a value ends the search.
    /// </summary>
    public bool CalculateElevation(double easting, double northing, SpatialReferenceSystemInfo srs, out double elevation)
    {
      foreach (var file in _model.DesignFiles.Reverse())
      {
        // The file's TINs are tested in the file's own coordinates; Z is passed as 0 because only
        // X and Y are used.
        var p = file.ConvertFromSrs(easting, northing, 0, srs);
        foreach (var tin in file.Tins.Reverse())
        {
          // The bounding box is a cheap filter. A point inside it can still fall in a gap between
          // triangles, so the loop goes on when the TIN-level search fails.
          if (tin.ShowOnMap && tin.BoundingBox.Contains(p.X, p.Y))
          {
            if (CalculateElevation(p.X, p.Y, tin, out elevation))
              return true;
          }
        }
      }

      elevation = double.NaN;
      return false;
    }

    private readonly Model _model;
    /// <summary>
    /// Holds one search structure per TIN, built lazily by GetSearchStructure and kept until
    /// PruneSearchStructures finds that the TIN's design file is gone from the model.
    /// </summary>
    private readonly Dictionary<Tin, SearchStructure> _searchStructures = new Dictionary<Tin, SearchStructure>();

    public ElevationService(Model machineGuidanceModel, IEventAggregator eventAggregator)
    {
      _model = machineGuidanceModel;
      // Three sources feed SurfaceChanged: collection changes, a file finishing loading, and
      // show-on-map toggles, the last delivered on the UI thread.
      _model.DesignFiles.CollectionChanged += DesignFiles_CollectionChanged;
      _model.DesignFileLoaded += _model_DesignFileLoaded;
      eventAggregator.GetEvent<ShowOnMapChangedEvent>().Subscribe(HandleShowOnMapChanged, ThreadOption.UIThread);
    }

    private void DesignFiles_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
    {
      // Only added or removed files that hold at least one TIN matter. A Reset carries no item
      // lists, so it always counts.
      if ((e.NewItems?.Cast<DesignFile>().Any(d => d.Tins.Any()) == true) ||
          (e.OldItems?.Cast<DesignFile>().Any(d => d.Tins.Any()) == true) ||
          e.Action == NotifyCollectionChangedAction.Reset)
        OnSurfaceChanged();
    }

    private void _model_DesignFileLoaded(object sender, DesignFileLoadedEventArgs e)
    {
      if (e.DesignFile.Tins.Any())
        OnSurfaceChanged();
    }

    private void HandleShowOnMapChanged(ShowOnMapChangedEventArgs e)
    {
      // A toggled Tin always counts; a toggled DesignFile counts only if it has TINs.
      if (((e.Entity is Tin) || (e.Entity is DesignFile file && file.Tins.Any())))
        OnSurfaceChanged();
    }

    protected void OnSurfaceChanged()
    {
      SurfaceChanged?.Invoke(this, EventArgs.Empty);
    }

    private bool CalculateElevation(double x, double y, Tin tin, out double elevation)
    {
      var searchStructure = GetSearchStructure(tin);

      // Consecutive queries often land in the same triangle, so the cached triangle is tested
      // before the tree is searched.
      if (searchStructure.LastTriangle != null)
      {
        if (CalculateElevation(x, y, searchStructure.LastTriangle, out elevation))
          return true;
      }

      // The tree returns candidate elements for (x, y). Each triangle is tested exactly, and the
      // first hit becomes the cached LastTriangle.
      var elements = searchStructure.Tree.Search(x, y);
      foreach (var t in elements.OfType<Triangle>())
      {
        if (CalculateElevation(x, y, t, out elevation))
        {
          searchStructure.LastTriangle = t;
          return true;
        }
      }

      // A miss is where stale trees are dropped, checked against the model's current design files.
      PruneSearchStructures();
      elevation = double.NaN;
      return false;
    }

    private SearchStructure GetSearchStructure(Tin tin)
    {
      var found = _searchStructures.TryGetValue(tin, out var searchStructure);
      if (!found)
      {
        // Building the tree walks every point and triangle of the TIN once, within the TIN data's
        // extents.
        var tree = new NotKdTree();
        var extents = tin.Data.Extents;
        tree.BuildTree(GetTriangles(tin), extents.Left, extents.Right, extents.Bottom, extents.Top);
        searchStructure = new SearchStructure { Tree = tree };
        _searchStructures[tin] = searchStructure;
      }
      return searchStructure;
    }

    private void PruneSearchStructures()
    {
      foreach (var tin in _searchStructures.Keys.ToArray())
        if (!_model.DesignFiles.Contains(tin.DesignFile))
          _searchStructures.Remove(tin);
    }

    /// <summary>
    /// Copies the TIN's points into a list so triangles can index them, then yields triangles
    /// lazily as the tree consumes them.
    /// </summary>
    private IEnumerable<Triangle> GetTriangles(Tin tin)
    {
      // Construct points
      var points = new List<Point3D>();
      var numberOfPoints = tin.Data.NumberOfPoints;
      for (var i = 0; i < numberOfPoints; i++)
      {
        tin.Data.GetNthPoint(i, out var x, out var y, out var z);
        points.Add(new Point3D(x, y, z));
      }

      // Construct triangles
      var numberOfTriangles = tin.Data.NumberOfTriangles;

      for (var i = 0; i < numberOfTriangles; i++)
      {
        tin.Data.GetNthTriangle(i, out var p1, out var p2, out var p3);
        var pp1 = points[p1];
        var pp2 = points[p2];
        var pp3 = points[p3];
        // Triangles are normalised to one winding: the vertex order is reversed when the Z of the
        // cross product of the first two edges is negative. For (0,0),(1,0),(0,1) the edges (1,0)
        // and (-1,1) give Z = 1, so the order stays.
        var matchesWinding = Vector3D.CrossProduct(pp2 - pp1, pp3 - pp2).Z >= 0;
        yield return matchesWinding 
          ? new Triangle(i, pp1, pp2, pp3) 
          : new Triangle(i, pp3, pp2, pp1);
      }
    }

    private bool CalculateElevation(double x, double y, Triangle t, out double elevation)
    {
      if (IsInside(x, y, t))
      {
        elevation = CalculateElevation(x, y, t);
        return true;
      }
      else
      {
        elevation = double.NaN;
        return false;
      }
    }

    private bool IsInside(double x, double y, Triangle t)
    {
      return IsInside
        ( new Point(x, y)
        , new Point(t.XValues[0], t.YValues[0])
        , new Point(t.XValues[1], t.YValues[1])
        , new Point(t.XValues[2], t.YValues[2])
        );
    }

    private bool IsInside(Point p, Point p1, Point p2, Point p3)
    {
      // The point is inside when it lies on the same side of all three edges, which depends on the
      // winding fixed in GetTriangles. For (0.25,0.25) in (0,0),(1,0),(0,1) the three values are
      // 0.25, 0.5 and 0.25. A point on an edge gives 0 and counts as inside.
      return ((Vector.CrossProduct(p1 - p, p2 - p1)) >= 0)
        && ((Vector.CrossProduct(p2 - p, p3 - p2)) >= 0)
        && ((Vector.CrossProduct(p3 - p, p1 - p3)) >= 0);
    }

    private double CalculateElevation(double x, double y, Triangle t)
    {
      var t1 = new Point3D(t.XValues[0], t.YValues[0], t.ZValues[0]);
      var t2 = new Point3D(t.XValues[1], t.YValues[1], t.ZValues[1]);
      var t3 = new Point3D(t.XValues[2], t.YValues[2], t.ZValues[2]);
      return CalculateElevation(x, y, t1, t2, t3);
    }

    /// <summary>
    /// Solves p = p1 + a·v1 + b·v2 in the plane by Cramer's rule, then applies the same weights to
    /// Z. Example: p1=(0,0,10), p2=(1,0,12), p3=(0,1,14) and point (0.5,0.25) give d=1, a=0.5,
    /// b=0.25, and elevation 10+1+1=12.
    /// </summary>
    private double CalculateElevation(double x, double y, Point3D p1, Point3D p2, Point3D p3)
    {
      var dx = (x - p1.X);
      var dy = (y - p1.Y);
      var v1 = p2 - p1;
      var v2 = p3 - p1;
      var d = (v1.X * v2.Y) - (v1.Y * v2.X);
      var a = ((dx * v2.Y) - (dy * v2.X)) / d;
      var b = ((v1.X * dy) - (v1.Y * dx)) / d;
      return p1.Z + (a * v1.Z) + (b * v2.Z);

    }
  }
}
