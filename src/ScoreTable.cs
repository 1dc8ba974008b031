/*
 * A TableView subtype that adds no members of its own.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class ScoreTable : TableView
{
}
