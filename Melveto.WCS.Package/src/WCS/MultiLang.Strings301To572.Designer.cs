namespace WCS {
    internal partial class MultiLang {
        
        internal static string _301 {
            get {
                return ResourceManager.GetString("_301", resourceCulture);
            }
        }
        
        internal static string _302 {
            get {
                return ResourceManager.GetString("_302", resourceCulture);
            }
        }
        
        internal static string _303 {
            get {
                return ResourceManager.GetString("_303", resourceCulture);
            }
        }
        
        internal static string _304 {
            get {
                return ResourceManager.GetString("_304", resourceCulture);
            }
        }
        
        internal static string _305 {
            get {
                return ResourceManager.GetString("_305", resourceCulture);
            }
        }
        
        internal static string _306 {
            get {
                return ResourceManager.GetString("_306", resourceCulture);
            }
        }
        
        internal static string _307 {
            get {
                return ResourceManager.GetString("_307", resourceCulture);
            }
        }
        
        internal static string _308 {
            get {
                return ResourceManager.GetString("_308", resourceCulture);
            }
        }
        
        internal static string _309 {
            get {
                return ResourceManager.GetString("_309", resourceCulture);
            }
        }
        
        internal static string _31 {
            get {
                return ResourceManager.GetString("_31", resourceCulture);
            }
        }
        
        internal static string _310 {
            get {
                return ResourceManager.GetString("_310", resourceCulture);
            }
        }
        
        internal static string _311 {
            get {
                return ResourceManager.GetString("_311", resourceCulture);
            }
        }
        
        internal static string _312 {
            get {
                return ResourceManager.GetString("_312", resourceCulture);
            }
        }
        
        internal static string _313 {
            get {
                return ResourceManager.GetString("_313", resourceCulture);
            }
        }
        
        internal static string _314 {
            get {
                return ResourceManager.GetString("_314", resourceCulture);
            }
        }
        
        internal static string _315 {
            get {
                return ResourceManager.GetString("_315", resourceCulture);
            }
        }
        
        internal static string _316 {
            get {
                return ResourceManager.GetString("_316", resourceCulture);
            }
        }
        
        internal static string _317 {
            get {
                return ResourceManager.GetString("_317", resourceCulture);
            }
        }
        
        internal static string _318 {
            get {
                return ResourceManager.GetString("_318", resourceCulture);
            }
        }
        
        internal static string _319 {
            get {
                return ResourceManager.GetString("_319", resourceCulture);
            }
        }
        
        internal static string _32 {
            get {
                return ResourceManager.GetString("_32", resourceCulture);
            }
        }
        
        internal static string _320 {
            get {
                return ResourceManager.GetString("_320", resourceCulture);
            }
        }
        
        internal static string _321 {
            get {
                return ResourceManager.GetString("_321", resourceCulture);
            }
        }
        
        internal static string _322 {
            get {
                return ResourceManager.GetString("_322", resourceCulture);
            }
        }
        
        internal static string _323 {
            get {
                return ResourceManager.GetString("_323", resourceCulture);
            }
        }
        
        internal static string _324 {
            get {
                return ResourceManager.GetString("_324", resourceCulture);
            }
        }
        
        internal static string _325 {
            get {
                return ResourceManager.GetString("_325", resourceCulture);
            }
        }
        
        internal static string _326 {
            get {
                return ResourceManager.GetString("_326", resourceCulture);
            }
        }
        
        internal static string _327 {
            get {
                return ResourceManager.GetString("_327", resourceCulture);
            }
        }
        
        internal static string _328 {
            get {
                return ResourceManager.GetString("_328", resourceCulture);
            }
        }
        
        internal static string _329 {
            get {
                return ResourceManager.GetString("_329", resourceCulture);
            }
        }
        
        internal static string _33 {
            get {
                return ResourceManager.GetString("_33", resourceCulture);
            }
        }
        
        internal static string _330 {
            get {
                return ResourceManager.GetString("_330", resourceCulture);
            }
        }
        
        internal static string _331 {
            get {
                return ResourceManager.GetString("_331", resourceCulture);
            }
        }
        
        internal static string _332 {
            get {
                return ResourceManager.GetString("_332", resourceCulture);
            }
        }
        
        internal static string _333 {
            get {
                return ResourceManager.GetString("_333", resourceCulture);
            }
        }
        
        internal static string _334 {
            get {
                return ResourceManager.GetString("_334", resourceCulture);
            }
        }
        
        internal static string _335 {
            get {
                return ResourceManager.GetString("_335", resourceCulture);
            }
        }
        
        internal static string _336 {
            get {
                return ResourceManager.GetString("_336", resourceCulture);
            }
        }
        
        internal static string _337 {
            get {
                return ResourceManager.GetString("_337", resourceCulture);
            }
        }
        
        internal static string _338 {
            get {
                return ResourceManager.GetString("_338", resourceCulture);
            }
        }
        
        internal static string _339 {
            get {
                return ResourceManager.GetString("_339", resourceCulture);
            }
        }
        
        internal static string _34 {
            get {
                return ResourceManager.GetString("_34", resourceCulture);
            }
        }
        
        internal static string _340 {
            get {
                return ResourceManager.GetString("_340", resourceCulture);
            }
        }
        
        internal static string _341 {
            get {
                return ResourceManager.GetString("_341", resourceCulture);
            }
        }
        
        internal static string _342 {
            get {
                return ResourceManager.GetString("_342", resourceCulture);
            }
        }
        
        internal static string _343 {
            get {
                return ResourceManager.GetString("_343", resourceCulture);
            }
        }
        
        internal static string _344 {
            get {
                return ResourceManager.GetString("_344", resourceCulture);
            }
        }
        
        internal static string _345 {
            get {
                return ResourceManager.GetString("_345", resourceCulture);
            }
        }
        
        internal static string _346 {
            get {
                return ResourceManager.GetString("_346", resourceCulture);
            }
        }
        
        internal static string _347 {
            get {
                return ResourceManager.GetString("_347", resourceCulture);
            }
        }
        
        internal static string _348 {
            get {
                return ResourceManager.GetString("_348", resourceCulture);
            }
        }
        
        internal static string _349 {
            get {
                return ResourceManager.GetString("_349", resourceCulture);
            }
        }
        
        internal static string _35 {
            get {
                return ResourceManager.GetString("_35", resourceCulture);
            }
        }
        
        internal static string _350 {
            get {
                return ResourceManager.GetString("_350", resourceCulture);
            }
        }
        
        internal static string _351 {
            get {
                return ResourceManager.GetString("_351", resourceCulture);
            }
        }
        
        internal static string _352 {
            get {
                return ResourceManager.GetString("_352", resourceCulture);
            }
        }
        
        internal static string _353 {
            get {
                return ResourceManager.GetString("_353", resourceCulture);
            }
        }
        
        internal static string _354 {
            get {
                return ResourceManager.GetString("_354", resourceCulture);
            }
        }
        
        internal static string _355 {
            get {
                return ResourceManager.GetString("_355", resourceCulture);
            }
        }
        
        internal static string _356 {
            get {
                return ResourceManager.GetString("_356", resourceCulture);
            }
        }
        
        internal static string _357 {
            get {
                return ResourceManager.GetString("_357", resourceCulture);
            }
        }
        
        internal static string _358 {
            get {
                return ResourceManager.GetString("_358", resourceCulture);
            }
        }
        
        internal static string _359 {
            get {
                return ResourceManager.GetString("_359", resourceCulture);
            }
        }
        
        internal static string _36 {
            get {
                return ResourceManager.GetString("_36", resourceCulture);
            }
        }
        
        internal static string _360 {
            get {
                return ResourceManager.GetString("_360", resourceCulture);
            }
        }
        
        internal static string _361 {
            get {
                return ResourceManager.GetString("_361", resourceCulture);
            }
        }
        
        internal static string _362 {
            get {
                return ResourceManager.GetString("_362", resourceCulture);
            }
        }
        
        internal static string _363 {
            get {
                return ResourceManager.GetString("_363", resourceCulture);
            }
        }
        
        internal static string _364 {
            get {
                return ResourceManager.GetString("_364", resourceCulture);
            }
        }
        
        internal static string _365 {
            get {
                return ResourceManager.GetString("_365", resourceCulture);
            }
        }
        
        internal static string _366 {
            get {
                return ResourceManager.GetString("_366", resourceCulture);
            }
        }
        
        internal static string _367 {
            get {
                return ResourceManager.GetString("_367", resourceCulture);
            }
        }
        
        internal static string _368 {
            get {
                return ResourceManager.GetString("_368", resourceCulture);
            }
        }
        
        internal static string _369 {
            get {
                return ResourceManager.GetString("_369", resourceCulture);
            }
        }
        
        internal static string _37 {
            get {
                return ResourceManager.GetString("_37", resourceCulture);
            }
        }
        
        internal static string _370 {
            get {
                return ResourceManager.GetString("_370", resourceCulture);
            }
        }
        
        internal static string _371 {
            get {
                return ResourceManager.GetString("_371", resourceCulture);
            }
        }
        
        internal static string _372 {
            get {
                return ResourceManager.GetString("_372", resourceCulture);
            }
        }
        
        internal static string _373 {
            get {
                return ResourceManager.GetString("_373", resourceCulture);
            }
        }
        
        internal static string _374 {
            get {
                return ResourceManager.GetString("_374", resourceCulture);
            }
        }
        
        internal static string _375 {
            get {
                return ResourceManager.GetString("_375", resourceCulture);
            }
        }
        
        internal static string _376 {
            get {
                return ResourceManager.GetString("_376", resourceCulture);
            }
        }
        
        internal static string _377 {
            get {
                return ResourceManager.GetString("_377", resourceCulture);
            }
        }
        
        internal static string _378 {
            get {
                return ResourceManager.GetString("_378", resourceCulture);
            }
        }
        
        internal static string _379 {
            get {
                return ResourceManager.GetString("_379", resourceCulture);
            }
        }
        
        internal static string _38 {
            get {
                return ResourceManager.GetString("_38", resourceCulture);
            }
        }
        
        internal static string _380 {
            get {
                return ResourceManager.GetString("_380", resourceCulture);
            }
        }
        
        internal static string _381 {
            get {
                return ResourceManager.GetString("_381", resourceCulture);
            }
        }
        
        internal static string _382 {
            get {
                return ResourceManager.GetString("_382", resourceCulture);
            }
        }
        
        internal static string _383 {
            get {
                return ResourceManager.GetString("_383", resourceCulture);
            }
        }
        
        internal static string _384 {
            get {
                return ResourceManager.GetString("_384", resourceCulture);
            }
        }
        
        internal static string _385 {
            get {
                return ResourceManager.GetString("_385", resourceCulture);
            }
        }
        
        internal static string _386 {
            get {
                return ResourceManager.GetString("_386", resourceCulture);
            }
        }
        
        internal static string _387 {
            get {
                return ResourceManager.GetString("_387", resourceCulture);
            }
        }
        
        internal static string _388 {
            get {
                return ResourceManager.GetString("_388", resourceCulture);
            }
        }
        
        internal static string _389 {
            get {
                return ResourceManager.GetString("_389", resourceCulture);
            }
        }
        
        internal static string _39 {
            get {
                return ResourceManager.GetString("_39", resourceCulture);
            }
        }
        
        internal static string _390 {
            get {
                return ResourceManager.GetString("_390", resourceCulture);
            }
        }
        
        internal static string _391 {
            get {
                return ResourceManager.GetString("_391", resourceCulture);
            }
        }
        
        internal static string _392 {
            get {
                return ResourceManager.GetString("_392", resourceCulture);
            }
        }
        
        internal static string _393 {
            get {
                return ResourceManager.GetString("_393", resourceCulture);
            }
        }
        
        internal static string _394 {
            get {
                return ResourceManager.GetString("_394", resourceCulture);
            }
        }
        
        internal static string _395 {
            get {
                return ResourceManager.GetString("_395", resourceCulture);
            }
        }
        
        internal static string _396 {
            get {
                return ResourceManager.GetString("_396", resourceCulture);
            }
        }
        
        internal static string _397 {
            get {
                return ResourceManager.GetString("_397", resourceCulture);
            }
        }
        
        internal static string _398 {
            get {
                return ResourceManager.GetString("_398", resourceCulture);
            }
        }
        
        internal static string _399 {
            get {
                return ResourceManager.GetString("_399", resourceCulture);
            }
        }
        
        internal static string _4 {
            get {
                return ResourceManager.GetString("_4", resourceCulture);
            }
        }
        
        internal static string _40 {
            get {
                return ResourceManager.GetString("_40", resourceCulture);
            }
        }
        
        internal static string _400 {
            get {
                return ResourceManager.GetString("_400", resourceCulture);
            }
        }
        
        internal static string _401 {
            get {
                return ResourceManager.GetString("_401", resourceCulture);
            }
        }
        
        internal static string _402 {
            get {
                return ResourceManager.GetString("_402", resourceCulture);
            }
        }
        
        internal static string _403 {
            get {
                return ResourceManager.GetString("_403", resourceCulture);
            }
        }
        
        internal static string _404 {
            get {
                return ResourceManager.GetString("_404", resourceCulture);
            }
        }
        
        internal static string _405 {
            get {
                return ResourceManager.GetString("_405", resourceCulture);
            }
        }
        
        internal static string _406 {
            get {
                return ResourceManager.GetString("_406", resourceCulture);
            }
        }
        
        internal static string _407 {
            get {
                return ResourceManager.GetString("_407", resourceCulture);
            }
        }
        
        internal static string _408 {
            get {
                return ResourceManager.GetString("_408", resourceCulture);
            }
        }
        
        internal static string _409 {
            get {
                return ResourceManager.GetString("_409", resourceCulture);
            }
        }
        
        internal static string _41 {
            get {
                return ResourceManager.GetString("_41", resourceCulture);
            }
        }
        
        internal static string _410 {
            get {
                return ResourceManager.GetString("_410", resourceCulture);
            }
        }
        
        internal static string _411 {
            get {
                return ResourceManager.GetString("_411", resourceCulture);
            }
        }
        
        internal static string _412 {
            get {
                return ResourceManager.GetString("_412", resourceCulture);
            }
        }
        
        internal static string _413 {
            get {
                return ResourceManager.GetString("_413", resourceCulture);
            }
        }
        
        internal static string _414 {
            get {
                return ResourceManager.GetString("_414", resourceCulture);
            }
        }
        
        internal static string _415 {
            get {
                return ResourceManager.GetString("_415", resourceCulture);
            }
        }
        
        internal static string _416 {
            get {
                return ResourceManager.GetString("_416", resourceCulture);
            }
        }
        
        internal static string _417 {
            get {
                return ResourceManager.GetString("_417", resourceCulture);
            }
        }
        
        internal static string _418 {
            get {
                return ResourceManager.GetString("_418", resourceCulture);
            }
        }
        
        internal static string _419 {
            get {
                return ResourceManager.GetString("_419", resourceCulture);
            }
        }
        
        internal static string _42 {
            get {
                return ResourceManager.GetString("_42", resourceCulture);
            }
        }
        
        internal static string _420 {
            get {
                return ResourceManager.GetString("_420", resourceCulture);
            }
        }
        
        internal static string _421 {
            get {
                return ResourceManager.GetString("_421", resourceCulture);
            }
        }
        
        internal static string _422 {
            get {
                return ResourceManager.GetString("_422", resourceCulture);
            }
        }
        
        internal static string _423 {
            get {
                return ResourceManager.GetString("_423", resourceCulture);
            }
        }
        
        internal static string _424 {
            get {
                return ResourceManager.GetString("_424", resourceCulture);
            }
        }
        
        internal static string _425 {
            get {
                return ResourceManager.GetString("_425", resourceCulture);
            }
        }
        
        internal static string _426 {
            get {
                return ResourceManager.GetString("_426", resourceCulture);
            }
        }
        
        internal static string _427 {
            get {
                return ResourceManager.GetString("_427", resourceCulture);
            }
        }
        
        internal static string _428 {
            get {
                return ResourceManager.GetString("_428", resourceCulture);
            }
        }
        
        internal static string _429 {
            get {
                return ResourceManager.GetString("_429", resourceCulture);
            }
        }
        
        internal static string _43 {
            get {
                return ResourceManager.GetString("_43", resourceCulture);
            }
        }
        
        internal static string _430 {
            get {
                return ResourceManager.GetString("_430", resourceCulture);
            }
        }
        
        internal static string _431 {
            get {
                return ResourceManager.GetString("_431", resourceCulture);
            }
        }
        
        internal static string _432 {
            get {
                return ResourceManager.GetString("_432", resourceCulture);
            }
        }
        
        internal static string _433 {
            get {
                return ResourceManager.GetString("_433", resourceCulture);
            }
        }
        
        internal static string _434 {
            get {
                return ResourceManager.GetString("_434", resourceCulture);
            }
        }
        
        internal static string _435 {
            get {
                return ResourceManager.GetString("_435", resourceCulture);
            }
        }
        
        internal static string _436 {
            get {
                return ResourceManager.GetString("_436", resourceCulture);
            }
        }
        
        internal static string _437 {
            get {
                return ResourceManager.GetString("_437", resourceCulture);
            }
        }
        
        internal static string _438 {
            get {
                return ResourceManager.GetString("_438", resourceCulture);
            }
        }
        
        internal static string _439 {
            get {
                return ResourceManager.GetString("_439", resourceCulture);
            }
        }
        
        internal static string _44 {
            get {
                return ResourceManager.GetString("_44", resourceCulture);
            }
        }
        
        internal static string _440 {
            get {
                return ResourceManager.GetString("_440", resourceCulture);
            }
        }
        
        internal static string _441 {
            get {
                return ResourceManager.GetString("_441", resourceCulture);
            }
        }
        
        internal static string _442 {
            get {
                return ResourceManager.GetString("_442", resourceCulture);
            }
        }
        
        internal static string _443 {
            get {
                return ResourceManager.GetString("_443", resourceCulture);
            }
        }
        
        internal static string _444 {
            get {
                return ResourceManager.GetString("_444", resourceCulture);
            }
        }
        
        internal static string _445 {
            get {
                return ResourceManager.GetString("_445", resourceCulture);
            }
        }
        
        internal static string _446 {
            get {
                return ResourceManager.GetString("_446", resourceCulture);
            }
        }
        
        internal static string _447 {
            get {
                return ResourceManager.GetString("_447", resourceCulture);
            }
        }
        
        internal static string _448 {
            get {
                return ResourceManager.GetString("_448", resourceCulture);
            }
        }
        
        internal static string _449 {
            get {
                return ResourceManager.GetString("_449", resourceCulture);
            }
        }
        
        internal static string _45 {
            get {
                return ResourceManager.GetString("_45", resourceCulture);
            }
        }
        
        internal static string _450 {
            get {
                return ResourceManager.GetString("_450", resourceCulture);
            }
        }
        
        internal static string _451 {
            get {
                return ResourceManager.GetString("_451", resourceCulture);
            }
        }
        
        internal static string _452 {
            get {
                return ResourceManager.GetString("_452", resourceCulture);
            }
        }
        
        internal static string _453 {
            get {
                return ResourceManager.GetString("_453", resourceCulture);
            }
        }
        
        internal static string _454 {
            get {
                return ResourceManager.GetString("_454", resourceCulture);
            }
        }
        
        internal static string _455 {
            get {
                return ResourceManager.GetString("_455", resourceCulture);
            }
        }
        
        internal static string _456 {
            get {
                return ResourceManager.GetString("_456", resourceCulture);
            }
        }
        
        internal static string _457 {
            get {
                return ResourceManager.GetString("_457", resourceCulture);
            }
        }
        
        internal static string _458 {
            get {
                return ResourceManager.GetString("_458", resourceCulture);
            }
        }
        
        internal static string _459 {
            get {
                return ResourceManager.GetString("_459", resourceCulture);
            }
        }
        
        internal static string _46 {
            get {
                return ResourceManager.GetString("_46", resourceCulture);
            }
        }
        
        internal static string _460 {
            get {
                return ResourceManager.GetString("_460", resourceCulture);
            }
        }
        
        internal static string _461 {
            get {
                return ResourceManager.GetString("_461", resourceCulture);
            }
        }
        
        internal static string _462 {
            get {
                return ResourceManager.GetString("_462", resourceCulture);
            }
        }
        
        internal static string _463 {
            get {
                return ResourceManager.GetString("_463", resourceCulture);
            }
        }
        
        internal static string _464 {
            get {
                return ResourceManager.GetString("_464", resourceCulture);
            }
        }
        
        internal static string _465 {
            get {
                return ResourceManager.GetString("_465", resourceCulture);
            }
        }
        
        internal static string _466 {
            get {
                return ResourceManager.GetString("_466", resourceCulture);
            }
        }
        
        internal static string _467 {
            get {
                return ResourceManager.GetString("_467", resourceCulture);
            }
        }
        
        internal static string _468 {
            get {
                return ResourceManager.GetString("_468", resourceCulture);
            }
        }
        
        internal static string _469 {
            get {
                return ResourceManager.GetString("_469", resourceCulture);
            }
        }
        
        internal static string _47 {
            get {
                return ResourceManager.GetString("_47", resourceCulture);
            }
        }
        
        internal static string _470 {
            get {
                return ResourceManager.GetString("_470", resourceCulture);
            }
        }
        
        internal static string _471 {
            get {
                return ResourceManager.GetString("_471", resourceCulture);
            }
        }
        
        internal static string _472 {
            get {
                return ResourceManager.GetString("_472", resourceCulture);
            }
        }
        
        internal static string _473 {
            get {
                return ResourceManager.GetString("_473", resourceCulture);
            }
        }
        
        internal static string _474 {
            get {
                return ResourceManager.GetString("_474", resourceCulture);
            }
        }
        
        internal static string _475 {
            get {
                return ResourceManager.GetString("_475", resourceCulture);
            }
        }
        
        internal static string _476 {
            get {
                return ResourceManager.GetString("_476", resourceCulture);
            }
        }
        
        internal static string _477 {
            get {
                return ResourceManager.GetString("_477", resourceCulture);
            }
        }
        
        internal static string _478 {
            get {
                return ResourceManager.GetString("_478", resourceCulture);
            }
        }
        
        internal static string _479 {
            get {
                return ResourceManager.GetString("_479", resourceCulture);
            }
        }
        
        internal static string _48 {
            get {
                return ResourceManager.GetString("_48", resourceCulture);
            }
        }
        
        internal static string _480 {
            get {
                return ResourceManager.GetString("_480", resourceCulture);
            }
        }
        
        internal static string _481 {
            get {
                return ResourceManager.GetString("_481", resourceCulture);
            }
        }
        
        internal static string _482 {
            get {
                return ResourceManager.GetString("_482", resourceCulture);
            }
        }
        
        internal static string _483 {
            get {
                return ResourceManager.GetString("_483", resourceCulture);
            }
        }
        
        internal static string _484 {
            get {
                return ResourceManager.GetString("_484", resourceCulture);
            }
        }
        
        internal static string _485 {
            get {
                return ResourceManager.GetString("_485", resourceCulture);
            }
        }
        
        internal static string _486 {
            get {
                return ResourceManager.GetString("_486", resourceCulture);
            }
        }
        
        internal static string _487 {
            get {
                return ResourceManager.GetString("_487", resourceCulture);
            }
        }
        
        internal static string _488 {
            get {
                return ResourceManager.GetString("_488", resourceCulture);
            }
        }
        
        internal static string _489 {
            get {
                return ResourceManager.GetString("_489", resourceCulture);
            }
        }
        
        internal static string _49 {
            get {
                return ResourceManager.GetString("_49", resourceCulture);
            }
        }
        
        internal static string _490 {
            get {
                return ResourceManager.GetString("_490", resourceCulture);
            }
        }
        
        internal static string _491 {
            get {
                return ResourceManager.GetString("_491", resourceCulture);
            }
        }
        
        internal static string _492 {
            get {
                return ResourceManager.GetString("_492", resourceCulture);
            }
        }
        
        internal static string _493 {
            get {
                return ResourceManager.GetString("_493", resourceCulture);
            }
        }
        
        internal static string _494 {
            get {
                return ResourceManager.GetString("_494", resourceCulture);
            }
        }
        
        internal static string _495 {
            get {
                return ResourceManager.GetString("_495", resourceCulture);
            }
        }
        
        internal static string _496 {
            get {
                return ResourceManager.GetString("_496", resourceCulture);
            }
        }
        
        internal static string _497 {
            get {
                return ResourceManager.GetString("_497", resourceCulture);
            }
        }
        
        internal static string _498 {
            get {
                return ResourceManager.GetString("_498", resourceCulture);
            }
        }
        
        internal static string _499 {
            get {
                return ResourceManager.GetString("_499", resourceCulture);
            }
        }
        
        internal static string _5 {
            get {
                return ResourceManager.GetString("_5", resourceCulture);
            }
        }
        
        internal static string _50 {
            get {
                return ResourceManager.GetString("_50", resourceCulture);
            }
        }
        
        internal static string _500 {
            get {
                return ResourceManager.GetString("_500", resourceCulture);
            }
        }
        
        internal static string _501 {
            get {
                return ResourceManager.GetString("_501", resourceCulture);
            }
        }
        
        internal static string _502 {
            get {
                return ResourceManager.GetString("_502", resourceCulture);
            }
        }
        
        internal static string _503 {
            get {
                return ResourceManager.GetString("_503", resourceCulture);
            }
        }
        
        internal static string _504 {
            get {
                return ResourceManager.GetString("_504", resourceCulture);
            }
        }
        
        internal static string _505 {
            get {
                return ResourceManager.GetString("_505", resourceCulture);
            }
        }
        
        internal static string _506 {
            get {
                return ResourceManager.GetString("_506", resourceCulture);
            }
        }
        
        internal static string _507 {
            get {
                return ResourceManager.GetString("_507", resourceCulture);
            }
        }
        
        internal static string _508 {
            get {
                return ResourceManager.GetString("_508", resourceCulture);
            }
        }
        
        internal static string _509 {
            get {
                return ResourceManager.GetString("_509", resourceCulture);
            }
        }
        
        internal static string _51 {
            get {
                return ResourceManager.GetString("_51", resourceCulture);
            }
        }
        
        internal static string _510 {
            get {
                return ResourceManager.GetString("_510", resourceCulture);
            }
        }
        
        internal static string _511 {
            get {
                return ResourceManager.GetString("_511", resourceCulture);
            }
        }
        
        internal static string _512 {
            get {
                return ResourceManager.GetString("_512", resourceCulture);
            }
        }
        
        internal static string _513 {
            get {
                return ResourceManager.GetString("_513", resourceCulture);
            }
        }
        
        internal static string _514 {
            get {
                return ResourceManager.GetString("_514", resourceCulture);
            }
        }
        
        internal static string _515 {
            get {
                return ResourceManager.GetString("_515", resourceCulture);
            }
        }
        
        internal static string _516 {
            get {
                return ResourceManager.GetString("_516", resourceCulture);
            }
        }
        
        internal static string _517 {
            get {
                return ResourceManager.GetString("_517", resourceCulture);
            }
        }
        
        internal static string _518 {
            get {
                return ResourceManager.GetString("_518", resourceCulture);
            }
        }
        
        internal static string _519 {
            get {
                return ResourceManager.GetString("_519", resourceCulture);
            }
        }
        
        internal static string _52 {
            get {
                return ResourceManager.GetString("_52", resourceCulture);
            }
        }
        
        internal static string _520 {
            get {
                return ResourceManager.GetString("_520", resourceCulture);
            }
        }
        
        internal static string _521 {
            get {
                return ResourceManager.GetString("_521", resourceCulture);
            }
        }
        
        internal static string _522 {
            get {
                return ResourceManager.GetString("_522", resourceCulture);
            }
        }
        
        internal static string _523 {
            get {
                return ResourceManager.GetString("_523", resourceCulture);
            }
        }
        
        internal static string _524 {
            get {
                return ResourceManager.GetString("_524", resourceCulture);
            }
        }
        
        internal static string _525 {
            get {
                return ResourceManager.GetString("_525", resourceCulture);
            }
        }
        
        internal static string _526 {
            get {
                return ResourceManager.GetString("_526", resourceCulture);
            }
        }
        
        internal static string _527 {
            get {
                return ResourceManager.GetString("_527", resourceCulture);
            }
        }
        
        internal static string _528 {
            get {
                return ResourceManager.GetString("_528", resourceCulture);
            }
        }
        
        internal static string _529 {
            get {
                return ResourceManager.GetString("_529", resourceCulture);
            }
        }
        
        internal static string _53 {
            get {
                return ResourceManager.GetString("_53", resourceCulture);
            }
        }
        
        internal static string _530 {
            get {
                return ResourceManager.GetString("_530", resourceCulture);
            }
        }
        
        internal static string _531 {
            get {
                return ResourceManager.GetString("_531", resourceCulture);
            }
        }
        
        internal static string _532 {
            get {
                return ResourceManager.GetString("_532", resourceCulture);
            }
        }
        
        internal static string _533 {
            get {
                return ResourceManager.GetString("_533", resourceCulture);
            }
        }
        
        internal static string _534 {
            get {
                return ResourceManager.GetString("_534", resourceCulture);
            }
        }
        
        internal static string _535 {
            get {
                return ResourceManager.GetString("_535", resourceCulture);
            }
        }
        
        internal static string _536 {
            get {
                return ResourceManager.GetString("_536", resourceCulture);
            }
        }
        
        internal static string _537 {
            get {
                return ResourceManager.GetString("_537", resourceCulture);
            }
        }
        
        internal static string _538 {
            get {
                return ResourceManager.GetString("_538", resourceCulture);
            }
        }
        
        internal static string _539 {
            get {
                return ResourceManager.GetString("_539", resourceCulture);
            }
        }
        
        internal static string _54 {
            get {
                return ResourceManager.GetString("_54", resourceCulture);
            }
        }
        
        internal static string _540 {
            get {
                return ResourceManager.GetString("_540", resourceCulture);
            }
        }
        
        internal static string _541 {
            get {
                return ResourceManager.GetString("_541", resourceCulture);
            }
        }
        
        internal static string _542 {
            get {
                return ResourceManager.GetString("_542", resourceCulture);
            }
        }
        
        internal static string _543 {
            get {
                return ResourceManager.GetString("_543", resourceCulture);
            }
        }
        
        internal static string _544 {
            get {
                return ResourceManager.GetString("_544", resourceCulture);
            }
        }
        
        internal static string _545 {
            get {
                return ResourceManager.GetString("_545", resourceCulture);
            }
        }
        
        internal static string _546 {
            get {
                return ResourceManager.GetString("_546", resourceCulture);
            }
        }
        
        internal static string _547 {
            get {
                return ResourceManager.GetString("_547", resourceCulture);
            }
        }
        
        internal static string _548 {
            get {
                return ResourceManager.GetString("_548", resourceCulture);
            }
        }
        
        internal static string _549 {
            get {
                return ResourceManager.GetString("_549", resourceCulture);
            }
        }
        
        internal static string _55 {
            get {
                return ResourceManager.GetString("_55", resourceCulture);
            }
        }
        
        internal static string _550 {
            get {
                return ResourceManager.GetString("_550", resourceCulture);
            }
        }
        
        internal static string _552 {
            get {
                return ResourceManager.GetString("_552", resourceCulture);
            }
        }
        
        internal static string _554 {
            get {
                return ResourceManager.GetString("_554", resourceCulture);
            }
        }
        
        internal static string _555 {
            get {
                return ResourceManager.GetString("_555", resourceCulture);
            }
        }
        
        internal static string _556 {
            get {
                return ResourceManager.GetString("_556", resourceCulture);
            }
        }
        
        internal static string _557 {
            get {
                return ResourceManager.GetString("_557", resourceCulture);
            }
        }
        
        internal static string _558 {
            get {
                return ResourceManager.GetString("_558", resourceCulture);
            }
        }
        
        internal static string _559 {
            get {
                return ResourceManager.GetString("_559", resourceCulture);
            }
        }
        
        internal static string _56 {
            get {
                return ResourceManager.GetString("_56", resourceCulture);
            }
        }
        
        internal static string _560 {
            get {
                return ResourceManager.GetString("_560", resourceCulture);
            }
        }
        
        internal static string _561 {
            get {
                return ResourceManager.GetString("_561", resourceCulture);
            }
        }
        
        internal static string _562 {
            get {
                return ResourceManager.GetString("_562", resourceCulture);
            }
        }
        
        internal static string _563 {
            get {
                return ResourceManager.GetString("_563", resourceCulture);
            }
        }
        
        internal static string _564 {
            get {
                return ResourceManager.GetString("_564", resourceCulture);
            }
        }
        
        internal static string _565 {
            get {
                return ResourceManager.GetString("_565", resourceCulture);
            }
        }
        
        internal static string _566 {
            get {
                return ResourceManager.GetString("_566", resourceCulture);
            }
        }
        
        internal static string _567 {
            get {
                return ResourceManager.GetString("_567", resourceCulture);
            }
        }
        
        internal static string _568 {
            get {
                return ResourceManager.GetString("_568", resourceCulture);
            }
        }
        
        internal static string _569 {
            get {
                return ResourceManager.GetString("_569", resourceCulture);
            }
        }
        
        internal static string _57 {
            get {
                return ResourceManager.GetString("_57", resourceCulture);
            }
        }
        
        internal static string _570 {
            get {
                return ResourceManager.GetString("_570", resourceCulture);
            }
        }
        
        internal static string _571 {
            get {
                return ResourceManager.GetString("_571", resourceCulture);
            }
        }
        
        internal static string _572 {
            get {
                return ResourceManager.GetString("_572", resourceCulture);
            }
        }
    }
}
