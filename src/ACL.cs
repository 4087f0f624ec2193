/*
 * Tree node holding tag text, several object slots and binary data; children live in one private
 * list that the LstC and C setters only append to.
 */
using System.Collections.Generic;

using UnityEngine;
public sealed class ACL
{
	public string text { get; set; } //текст тега
    
	public string t{ get; set; }//тег
	public object n{ get; set; }//имя
	public object k{ get; set; }//ключ
    public object l { get; set; }//знак
    public object Tag;
    public byte[] b { get; set; }//бинарные данные

    private List<ACL> _LstC = new List<ACL>();//список дочерних узлов
    public List<ACL> LstC
    {//список дочерних узлов
        get
        {
            return _LstC;
        }
        // Appends each non-null item to the current children without clearing them; a null list
        // changes nothing.
        set
        {
            if (value != null)
            {
                foreach (var c in value)
                {
                    if(c!= null) _LstC.Add(c);
                }
            }
        }
    }
    //конструктор
    public ACL()
    {
        
    }
    public ACL C
    {
        // Assigning a node adds it as a child; null is skipped.
        set
        {
            if (value != null)
                _LstC.Add(value);
        }
    }
    public long p = -1;
}
