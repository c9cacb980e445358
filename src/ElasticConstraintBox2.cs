/*
 * Adds nothing to ConstraintBox2 and behaves exactly like it.
 */
using UnityEngine;

using NorvaBex.Motion;

class ElasticConstraintBox2 : ConstraintBox2
{

}
