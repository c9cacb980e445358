/*
 * Holds one puzzle level: its header numbers, a hash, and a square grid of characters. A level can
 * be built from a level XML asset, from a resource path, or from a ready grid. The parser fills
 * the header from the level element's attributes and each grid row from a row element's text, and
 * any failure surfaces as one wrapped exception. Whenever the completion time is set, it is also
 * saved under a key derived from the hash.
 */
using System;
using System.Xml;
using System.Linq.Expressions;
using System.IO;
using UnityEngine;

public class Level
{
		public Level (TextAsset loadedLevelXml)
		{
				parseXmlResourceLevel (loadedLevelXml, false);
		}

		public Level (string resourcePath)
		{
				// A missing resource yields null here, which the parser turns into its wrapped
				// exception.
				TextAsset asset = Resources.Load (resourcePath) as TextAsset;
				parseXmlResourceLevel (asset, true);	
		}

		public Level (char[][] field)
		{
				this.field = field;
				// Only field and size are set from this grid; number, hash and the other header
				// values keep their defaults.
				this.size = ((short)field.Length);
		}
	
		private void parseXmlResourceLevel (TextAsset loadedLevelXml, bool unload)
		{
				try {
						using (StringReader stringReader = new StringReader(loadedLevelXml.text)) {
								using (XmlReader reader = XmlReader.Create(stringReader)) {
										while (reader.Read()) {
												// Only detect start elements.
												if (reader.NodeType == XmlNodeType.Element) {
														//fetching given level details
														if (reader.Name == "level") {
																// All six attributes are required; a missing or
																// empty one throws, as does a non-numeric or
																// out-of-range Int16 value.
																string attributeValue = reader.GetAttribute ("number");
																if (!string.IsNullOrEmpty (attributeValue)) {
																		number = Convert.ToInt16 (attributeValue);
																} else {
																		throw new Exception ("Failed to parse a level data xml");
																}
																attributeValue = reader.GetAttribute ("size");
																if (!string.IsNullOrEmpty (attributeValue)) {
																		size = Convert.ToInt16 (attributeValue);
																		// Allocates size rows of size chars, e.g. size "3"
																		// gives a 3×3 grid of null characters until row
																		// elements replace them.
																		field = new char[size][];
																		for (int i = 0; i < size; i++) {
																				field [i] = new char[size];
																		}																
																} else {
																		throw new Exception ("Failed to parse a level data xml");
																}
																attributeValue = reader.GetAttribute ("trees");
																if (!string.IsNullOrEmpty (attributeValue)) {
																		trees = Convert.ToInt16 (attributeValue);
																} else {
																		throw new Exception ("Failed to parse a level data xml");
																}
																attributeValue = reader.GetAttribute ("packageCategory");
																if (!string.IsNullOrEmpty (attributeValue)) {
																		// The number is cast to the enum without checking
																		// that it lies between 1 and 5.
																		packageCategory = (Level.Categories)Convert.ToInt16 (attributeValue);
																} else {
																		throw new Exception ("Failed to parse a level data xml");
																}
																attributeValue = reader.GetAttribute ("packageNumber");
																if (!string.IsNullOrEmpty (attributeValue)) {
																		packageNumber = Convert.ToInt16 (attributeValue);
																} else {
																		throw new Exception ("Failed to parse a level data xml");
																} 
																attributeValue = reader.GetAttribute ("hash");
																if (!string.IsNullOrEmpty (attributeValue)) {
																		hash = attributeValue;
																} else {
																		throw new Exception ("Failed to parse a level data xml");
																} 
														}
														if (reader.Name == "row") {
																// A row that comes before the level element, or
																// whose number is outside 0 to size-1, throws; the
																// row's text replaces the whole array, so its length
																// sets that row's width.
																int rowNumber = Convert.ToInt32 (reader.GetAttribute ("number"));
																string rowText = reader.ReadString ();
																field [rowNumber] = rowText.ToCharArray ();
														}
												}
										}
								}
						}
						return;
				} catch (Exception ex) {
						throw new Exception ("Failed to parse a level data xml", ex);
				} finally {
						// Only assets loaded here from a path are unloaded; an asset passed in by
						// the caller is left to the caller.
						if (loadedLevelXml != null && unload) {
								Resources.UnloadAsset (loadedLevelXml);
						}
				}

		}

	
		public short number { get; protected set; }
	
		public short size { get; protected set; }
	
		public short trees { get; protected set; }
	
		public Categories packageCategory { get; protected set; }
	
		public short packageNumber { get; protected set; }

		public string hash { get; protected set; }
	
		private int _completionTime;
	
		public int completionTime {
				get {
						return _completionTime;
				}
				set {
						_completionTime = value;
						// Setting the time also writes it under "rec_" plus the hash, which
						// LevelsManager reads back to mark the level won.
						EncryptedPlayerPrefs.SetInt ("rec_" + hash, value);
				}
		}
	
		public char[][] field { get; protected set; }

		public enum  Categories  : int
		{
				Easiest = 1,
				Easy = 2,
				Normal = 3,
				Hard = 4,
				Hardest = 5
		};

		
		/// <summary>
		/// won is not saved on its own; LevelsManager sets it when a stored time exists.
		/// </summary>
		public bool won {
				get;
				set;
		}
}
