/*
 * Holds the sampled points of one jump arc between a start and an end planet, places atoms on its
 * inner points and finds its peak for gizmo drawing.
 */
using UnityEngine;
using System.Collections.Generic;

public class Trajectory {
	private Vector3[] _points;
	private Planet start, end;
	
	public Trajectory(int iterations){
		_points = new Vector3[iterations];
	}
	
	public List<Atom> CreateOnTrajectory(GameObject[] _prefabs, int cap){
		List<Atom> tAtom = new List<Atom>();
		
		// cap points at each end get no atom, e.g. 12 points and cap 2 give atoms on indices 2 to
		// 9.
		for(int i = cap; i < _points.Length - cap; i++){
			int multiplier = Random.value > 0.8f ? 1 : 0;
			AtomType _type = (AtomType)multiplier;
            // multiplier is 0 or 1, so type-1 atoms, about one in five, get 10 and the rest 3.
            int points = multiplier > 0.8 ? 10 : 3;

			tAtom.Add (new Atom(points, _points[i], 0.35f, _prefabs[multiplier], _type));
			
		}
		
		return tAtom;
	}

	public void SetStart(Planet p){
		start = p;
	}
	
	public void SetEnd(Planet p){
		end = p;
	}

	public void AddPoint(int index, Vector3 p){
		_points[index] = p;
	}
	
	public Vector2 HighestPoint(){
		float[] ps = new float[_points.Length];
		for(int i = 0; i < _points.Length; i++){
			ps[i] = _points[i].y;
		}
		
		float max = Mathf.Max(ps);
		// Needs SetStart and SetEnd first. x comes from the planets' midpoint, y from the tallest
		// point.
		Vector2 mid = (start.GetPosition() + end.GetPosition()) / 2;
		mid.y = max;
		
		return mid;
	}
	
	public Planet GetStart(){
		return start;
	}
	
	public Planet GetEnd(){
		return end;
	}
	
	public void DrawTrajectory(){
		for(int i = 1; i < _points.Length; i++){
			Gizmos.DrawLine(_points[i-1], _points[i]);
		}
        Gizmos.DrawSphere(HighestPoint(), 0.25f);
	}
	
}
