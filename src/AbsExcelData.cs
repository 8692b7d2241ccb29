/*
 * Loads a JSON text asset from Resources into a list of beans and looks beans up by key.
 * Subclasses decide how a bean matches a key through the abstract Equals. GetBean scans the list
 * in order and remembers each key's first result in a per-instance dictionary.
 */
using UnityEngine;
using System.Collections.Generic;
using LitJson;
using System;

public abstract class AbsExcelData<BeanType, Key>
{
    protected List<BeanType> listBean;

    protected abstract bool Equals(BeanType bean, Key key);

    private Dictionary<Key, BeanType> cache = new Dictionary<Key, BeanType>();

    public AbsExcelData(string fileName)
    {
         TextAsset asset = Resources.Load(fileName) as TextAsset;
        // A missing asset makes asset.text throw inside the try. So does malformed JSON. Either
        // way the file name is logged and the exception is rethrown, which aborts construction.
        try {
            listBean = JsonMapper.ToObject<List<BeanType>>(asset.text);
        } catch(Exception e) {
            print(fileName);
            Console.WriteLine(e);
            throw;
        }
    }

    public List<BeanType> ListBean
    {
        get
        {
            return listBean;
        }

    }

    public int Count()
    {
        return listBean.Count;
    }

    public virtual BeanType GetRandomBean()
    {
        // With int arguments, Random.Range leaves out the upper bound, so the index runs from 0 to
        // Count-1. An empty list throws.
        return listBean[UnityEngine.Random.Range(0, listBean.Count)];
    }

    public BeanType GetBean(Key key)
    {
        BeanType result;
        cache.TryGetValue(key, out result);
        // A key whose earlier scan found nothing is cached as the default value. It therefore
        // fails this check and is scanned again on every call.
        if(result != null) return result;

        for (int i = 0; i < listBean.Count; i++)
        {
            if (Equals(listBean[i], key)){
                result = listBean[i];
                break;
            }
        }

        // The first result for a key is cached, even a failed one. The ContainsKey guard stops a
        // repeat scan of a null-cached key from adding it twice.
        if(!cache.ContainsKey(key)) cache.Add(key, result);

        return result;
    }

    private void print(string str) {
        jalriNor.Devs.Logger.D(str);
    }
}
